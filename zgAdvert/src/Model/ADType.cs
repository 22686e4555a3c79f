/*
 * Names the kinds of advert content a slot can show.
 */
namespace zgAdvert.Model
{
    /// <summary>
    /// 广告类型，对应solroLor.Model.SlotTypes
    /// </summary>
    public enum ADType
    {
        Image,
        Video,
        Html,
        HTMLContent
    }
}
