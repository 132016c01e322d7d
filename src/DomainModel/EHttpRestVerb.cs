namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// HTTP verbs; each name is used as the HTTP method through new HttpMethod(verb.ToString()).
    /// </summary>
    public enum EHttpRestVerb
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH
    }
}
