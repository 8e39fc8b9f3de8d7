namespace DataTransferTool.ConfigModels.IntegrationConfigurationModels.IIntegrationControllerBase
{
    /// <summary>
    /// One failed or mismatched sync item, as listed by InsertItemStatus.
    /// </summary>
    public class ErrorItem
    {
        public string Name { get; set; }
        public string ErrorMsg { get; set; }
    }
}
