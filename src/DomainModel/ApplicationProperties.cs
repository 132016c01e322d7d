namespace Torritix.SupportAssist.Client.DomainModel
{
    public static class ApplicationProperties
    {
        /// <summary>
        /// User agent format; {0} is the project type or the sub-client type.
        /// </summary>
        public const string UserAgentValue = "Torritix.SupportAssist.Client/{0}";
    }
}
