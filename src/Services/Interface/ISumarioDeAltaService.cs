/*
 * Contract exposing an asynchronous processing run and a processing interval lookup.
 */
namespace worker_sa.Interface
{
    public interface ISumarioDeAltaService
    {
        Task ProcessarAsync();
        Task<double> BuscarIntervaloProcessamento();
    }
}
