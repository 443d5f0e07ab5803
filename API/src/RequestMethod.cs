/// <summary>
/// HTTP verbs; CreateRequest sends each member's name as the method.
/// </summary>
public enum RequestMethod
{
    GET,
    POST,
    PUT,
    PATCH,
}
