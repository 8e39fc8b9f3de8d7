// Stand-in for the point-of-sale API's factory of accounting-system controllers.
using System;
using Models.Enum;
using Models.IntegrationAccSystem.SettingsModels;
using POPsAPI.Pipe.AccountingSystem.Controllers;
using POPsAPI.Repositories;

namespace POPsAPI.Pipe.AccountingSystem
{
    public static class IntegrationFactory
    {
        /// <summary>The controller of the system, with its saved connection and configuration loaded.</summary>
        public static BaseController GetIntegrationController(AccountingSystemEnum type)
        {
            switch (type)
            {
                case AccountingSystemEnum.QuickBooks:
                    return new QuickBooksController
                    {
                        ConnectionSettings = AccountingSystemRepository.GetConnectionSettings(type) ?? new LocalConnectionSettings(),
                        ConfigurationSettings = AccountingSystemRepository.GetConfigSettings(type) ?? new ConfigSettings()
                    };
                default:
                    throw new NotSupportedException($"{type} is not supported");
            }
        }
    }
}
