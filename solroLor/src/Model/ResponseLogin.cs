/*
 * Response whose data field deserializes as a LoginDataResponse object.
 */
namespace solroLor.Model
{
    public class ResponseLogin : ResponseBase<LoginDataResponse>
    {
    }
}
