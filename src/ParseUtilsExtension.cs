/*
 * Extension method matching a ParseObject to a ParseModel's wrapped object by ObjectId.
 */
using UnityEngine;
using Parse;

public static class ParseUtilsExtension
{
    public static bool Is(this ParseObject src, ParseModel dest)
    {
        return src.ObjectId == dest.parse_object.ObjectId;
    }
}
