/*
 * Response whose data field deserializes as a list of string-keyed object maps.
 */
using System.Collections.Generic;

namespace solroLor.Model
{
    public class ResponseArray : ResponseBase<List<Dictionary<string, object>>>
    {
    }
}
