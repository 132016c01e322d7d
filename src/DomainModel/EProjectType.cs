namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// Project types, parsed from the "Project" setting.
    /// </summary>
    public enum EProjectType
    {
        Client
    }
}
