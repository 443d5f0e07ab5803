/*
 * Holds HTTP headers as a string map and copies each pair onto a UnityWebRequest.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

public class Header : Dictionary<string, string>
{
    public void SetHeaders(UnityWebRequest request)
    {
        foreach (KeyValuePair<string, string> h in this)
            request.SetRequestHeader(h.Key, h.Value);
    }

    public static Header From(Dictionary<string, string> headers)
    {
        var header = new Header();
        // The copy uses the default key comparer, so a custom comparer on the source is not
        // carried over.
        foreach (var h in headers) header.Add(h.Key, h.Value);
        return header;
    }
}
