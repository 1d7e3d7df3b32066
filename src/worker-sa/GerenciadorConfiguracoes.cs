using Microsoft.Extensions.Configuration;

namespace WorkerIntegracao
{
    /// <summary>
    /// Representa o acesso às configurações do worker (appsettings.json ao lado do programa e variáveis de ambiente)
    /// </summary>
    public static class GerenciadorConfiguracoes
    {
        public static IConfiguration AppSetting => new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .Build();
    }
}
