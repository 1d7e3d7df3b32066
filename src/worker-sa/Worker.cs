/*
 * Runs the discharge-summary processing in a loop until the host stops: each pass resolves the
 * service in a new scope, processes, reads the next interval, then waits that many minutes.
 */
using worker_sa.Interface;

namespace worker_sa
{
    /// <summary>
    /// Representa o worker que processa os sumários de alta a cada intervalo
    /// </summary>
    public class Worker(IServiceScopeFactory scopeFactory, ILogger<Worker> logger) : BackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                double intervalo;
                // A new scope per pass gives each pass its own scoped service and database
                // context, disposed before the wait.
                using (IServiceScope escopo = scopeFactory.CreateScope())
                {
                    ISumarioDeAltaService servico = escopo.ServiceProvider.GetRequiredService<ISumarioDeAltaService>();
                    logger.LogInformation("## Processando sumários de alta");
                    await servico.ProcessarAsync();
                    intervalo = await servico.BuscarIntervaloProcessamento();
                }
                logger.LogInformation($"## Próximo processamento em {intervalo} minuto(s)");
                // Fractional minutes are allowed, so 0.5 waits 30 seconds; stopping the host
                // cancels the wait early.
                await Task.Delay(TimeSpan.FromMinutes(intervalo), stoppingToken);
            }
        }
    }
}
