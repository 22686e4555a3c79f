/*
 * Response whose data field deserializes as a single string-keyed object map.
 */
using System.Collections.Generic;

namespace solroLor.Model
{
    public class ResponseDict : ResponseBase<Dictionary<string, object>>
    {
    }
}
