using Microsoft.EntityFrameworkCore;
using Npgsql;
using worker_resultado.Interface;
using worker_sa.Context;
using worker_sa.Entity;
using worker_sa.Interface;
using worker_sa.Repositories;
using worker_sa.Services;

namespace worker_sa
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // As datas dos DTOs são horários locais, que o Npgsql recusa gravar sem este comportamento
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

            Conexao.CarregarVariaveis();

            HostApplicationBuilder builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { Args = args, ContentRootPath = AppContext.BaseDirectory });
            RegistrarServicos(builder.Services, MontarStringConexao());
            builder.Build().Run();
        }

        /// <summary>
        /// Monta a string de conexão com o banco do SMART a partir do arquivo INI lido pela Conexao
        /// </summary>
        /// <returns>A string de conexão do Npgsql</returns>
        public static string MontarStringConexao()
        {
            string[] servidor = Conexao.ServerName.Split(':');
            NpgsqlConnectionStringBuilder stringConexao = new NpgsqlConnectionStringBuilder
            {
                Host = servidor[0],
                Database = Conexao.Database,
                Username = Conexao.UserName,
                Password = Conexao.Password
            };
            if (servidor.Length > 1)
            {
                stringConexao.Port = int.Parse(servidor[1]);
            }
            return stringConexao.ConnectionString;
        }

        /// <summary>
        /// Registra os serviços do worker
        /// </summary>
        /// <param name="servicos">A coleção de serviços do host</param>
        /// <param name="stringConexao">A string de conexão com o banco do SMART</param>
        public static void RegistrarServicos(IServiceCollection servicos, string stringConexao)
        {
            servicos.AddDbContext<SumarioDeAltaDb>(options => options.UseNpgsql(stringConexao));
            servicos.AddScoped<ISumarioDeAltaRepository, SumarioDeAltaRepository>();
            servicos.AddScoped<ISumarioDeAltaService, SumarioDeAltaService>();
            servicos.AddScoped<ILogResFenretixService, LogResFenretixService>();
            servicos.AddHttpClient<IFhirService, FhirService>();
            servicos.AddHostedService<Worker>();
        }
    }
}
