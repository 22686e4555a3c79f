/*
 * No values are given, so each kind's number is its position, from getPrintOrderByQrCode at 0 to
 * ordersearch at 16; inserting or reordering members changes those numbers.
 */
namespace solroLor.Controls
{
    /// <summary>
    /// 协议类型，见MqttReceivedMessage.sendtype
    /// </summary>
    public enum MqttMessageType
    {
        getPrintOrderByQrCode,
        GetBoxPrintQty,
        setBoxPrintStatus,
        getPrintOrderByOrderId,
        querystanderinfo,
        getstanderlist,
        getRemote,
        getLastQrCodeByGroupShiftCode,
        sendcheck,
        querycurrentworkorder,
        checkwork,
        getAutomaticBox,
        sendbizsong,
        printdatasave,
        printdatasearch,
        printdatacontent,
        ordersearch
    }
}
