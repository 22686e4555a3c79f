/*
 * Response type whose data is the ad list returned by getAds.
 */
using System.Collections.Generic;
using zgAdvert.Model;
using solroLor.Model;

namespace zgAdvert.Network
{
    public class GetAdsResponse:ResponseBase<List<ADItem>>
    {
    }
}
