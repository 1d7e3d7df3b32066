/*
 * Gives each test its own PostgreSQL database and the worker's real service graph pointed at it,
 * with every HttpClient answered by an in-memory handler that records requests. The constructor
 * reads the INI through Conexao, creates a uniquely named database through the server's postgres
 * database, and loads schema.sql followed by exemplo.sql. It then registers the program's services
 * and swaps in Barramento as the HTTP handler. Tests run cycles or ad-hoc actions in fresh scopes,
 * inspect rows with Consultar, and Dispose drops the database. Parallel test runs are turned off
 * for the whole assembly because the environment variable and Conexao's static values are shared
 * by the process.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using worker_sa.Entity;
using worker_sa.Interface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace worker_sa.Tests
{
    /// <summary>
    /// Um banco próprio do teste, carregado com o schema e o exemplo de stubs/smart-db, e o grafo de serviços do programa
    /// com o barramento respondido por BarramentoDeTeste
    /// </summary>
    public sealed class BancoDeTeste : IDisposable
    {
        /// <summary>
        /// Found once per process by walking up from the test output folder.
        /// </summary>
        public static readonly string Raiz = EncontrarRaiz();
        public BarramentoDeTeste Barramento { get; } = new BarramentoDeTeste();
        public ServiceProvider Provedor { get; }
        private readonly string _stringConexao;
        /// <summary>
        /// The name is "smart_teste_" plus 12 lowercase hex digits of a GUID. This keeps it a valid
        /// unquoted identifier for the CREATE and DROP DATABASE statements below.
        /// </summary>
        private readonly string _nome = "smart_teste_" + Guid.NewGuid().ToString("N")[..12];

        static BancoDeTeste()
        {
            // This is set in the static constructor so the switch is on before the tests open any
            // Npgsql connection, because Program.Main never runs in tests.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public BancoDeTeste()
        {
            // CarregarVariaveis reads the INI path from this variable. InicioTests shows that a
            // path which does not exist makes it throw.
            Environment.SetEnvironmentVariable("WorkerSA__caminhoIniWindows", Path.Combine(Raiz, "stubs", "workerSA.ini"));
            Conexao.CarregarVariaveis();
            // The test database does not exist yet, so the CREATE DATABASE runs on the server's
            // postgres database with the same host and credentials.
            NpgsqlConnectionStringBuilder stringConexao = new NpgsqlConnectionStringBuilder(Program.MontarStringConexao()) { Database = "postgres" };
            Executar(stringConexao.ConnectionString, $"CREATE DATABASE {_nome}");
            stringConexao.Database = _nome;
            _stringConexao = stringConexao.ConnectionString;
            // Both scripts go into one command text, so exemplo.sql runs only after schema.sql has
            // created the tables.
            Executar(_stringConexao, File.ReadAllText(Path.Combine(Raiz, "stubs", "smart-db", "schema.sql")) + File.ReadAllText(Path.Combine(Raiz, "stubs", "smart-db", "exemplo.sql")));

            ServiceCollection servicos = new ServiceCollection();
            servicos.AddLogging();
            Program.RegistrarServicos(servicos, _stringConexao);
            // The handler is the default for every HttpClient, including FhirService's typed
            // client. The factory hands back the same Barramento instance, so all requests end up
            // in one Requisicoes list.
            servicos.ConfigureHttpClientDefaults(cliente => cliente.ConfigurePrimaryHttpMessageHandler(() => Barramento));
            Provedor = servicos.BuildServiceProvider();
        }

        /// <summary>
        /// Executa um ciclo do worker, como o Worker faz: num escopo novo
        /// </summary>
        public async Task ExecutarCiclo()
        {
            using IServiceScope escopo = Provedor.CreateScope();
            await escopo.ServiceProvider.GetRequiredService<ISumarioDeAltaService>().ProcessarAsync();
        }

        /// <summary>
        /// The scope is disposed once the action finishes, so scoped services such as the DbContext
        /// or the repository must not be kept past the returned task.
        /// </summary>
        public async Task<T> NoEscopo<T>(Func<IServiceProvider, Task<T>> acao)
        {
            using IServiceScope escopo = Provedor.CreateScope();
            return await acao(escopo.ServiceProvider);
        }

        public void Executar(string sql) => Executar(_stringConexao, sql);

        /// <summary>
        /// Linhas de uma consulta, cada uma com os valores das colunas em texto
        /// </summary>
        public List<string[]> Consultar(string sql)
        {
            using NpgsqlConnection conexao = new NpgsqlConnection(_stringConexao);
            conexao.Open();
            using NpgsqlDataReader leitor = new NpgsqlCommand(sql, conexao).ExecuteReader();
            List<string[]> linhas = new List<string[]>();
            while (leitor.Read())
            {
                // Each value is turned into text with Convert.ToString, and a database NULL
                // becomes null. For example, an integer 1005 reads as "1005".
                linhas.Add(Enumerable.Range(0, leitor.FieldCount).Select(i => leitor.IsDBNull(i) ? null : Convert.ToString(leitor.GetValue(i))).ToArray());
            }
            return linhas;
        }

        public void Dispose()
        {
            // The order matters: disposing the provider releases the DbContext connections,
            // ClearAllPools closes pooled idle ones, and WITH (FORCE) ends any session still open
            // so the DROP does not fail.
            Provedor.Dispose();
            NpgsqlConnection.ClearAllPools();
            Executar(new NpgsqlConnectionStringBuilder(_stringConexao) { Database = "postgres" }.ConnectionString, $"DROP DATABASE IF EXISTS {_nome} WITH (FORCE)");
        }

        private static void Executar(string stringConexao, string sql)
        {
            using NpgsqlConnection conexao = new NpgsqlConnection(stringConexao);
            conexao.Open();
            new NpgsqlCommand(sql, conexao).ExecuteNonQuery();
        }

        private static string EncontrarRaiz()
        {
            string pasta = AppContext.BaseDirectory;
            // The first pass only drops the trailing separator of BaseDirectory, and later passes
            // climb one folder each. If no ancestor has the file, GetDirectoryName of the root
            // returns null and Path.Combine throws ArgumentNullException.
            while (!File.Exists(Path.Combine(pasta, "stubs", "smart-db", "schema.sql")))
            {
                pasta = Path.GetDirectoryName(pasta);
            }
            return pasta;
        }
    }

    /// <summary>
    /// Responde pelo barramento nos testes e guarda cada requisição com o seu corpo.
    /// Por padrão dá um token em /auth, recusa o sumário sem CPF e aceita os outros
    /// </summary>
    public class BarramentoDeTeste : HttpMessageHandler
    {
        /// <summary>
        /// Requests are kept in arrival order, each with its body already read as text.
        /// </summary>
        public List<(HttpRequestMessage Requisicao, string Corpo)> Requisicoes { get; } = new List<(HttpRequestMessage, string)>();
        /// <summary>
        /// The default replies are token-1 for /auth, a 422 OperationOutcome when the body contains
        /// "cpfPaciente":null, and 201 otherwise. The check matches the serialized text exactly,
        /// with no space after the colon.
        /// </summary>
        public Func<HttpRequestMessage, string, HttpResponseMessage> Responder { get; set; } = (requisicao, corpo) =>
            requisicao.RequestUri.AbsolutePath == "/auth" ? Json(HttpStatusCode.OK, "{\"access_token\":\"token-1\"}")
            : corpo.Contains("\"cpfPaciente\":null")
                ? Json(HttpStatusCode.UnprocessableEntity, "{\"ipes_response\":{\"success\":false,\"status_code\":422,\"data\":{\"resourceType\":\"OperationOutcome\",\"issue\":[{\"severity\":\"error\",\"code\":\"invalid\",\"diagnostics\":\"CPF do paciente ausente\",\"expression\":[\"cpfPaciente\"]}]}}}")
                : Json(HttpStatusCode.Created, "{\"ipes_response\":{\"success\":true,\"status_code\":201,\"data\":{\"resourceType\":\"Bundle\"}}}");

        /// <summary>
        /// Only the bodies posted to /template/..., leaving /auth out.
        /// </summary>
        public List<string> Envios => Requisicoes.Where(r => r.Requisicao.RequestUri.AbsolutePath.StartsWith("/template/")).Select(r => r.Corpo).ToList();

        public static HttpResponseMessage Json(HttpStatusCode codigo, string corpo) =>
            new HttpResponseMessage(codigo) { Content = new StringContent(corpo, Encoding.UTF8, "application/json") };

        protected override HttpResponseMessage Send(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The body is read before recording because the caller may dispose the request after
            // the send. A request without content is recorded with "".
            string corpo = request.Content?.ReadAsStringAsync().Result ?? "";
            lock (Requisicoes)
            {
                Requisicoes.Add((request, corpo));
            }
            // Whatever Responder throws, for example an HttpRequestException, reaches the caller
            // as a failed send.
            return Responder(request, corpo);
        }

        /// <summary>
        /// Routing async to Send records both paths the same way. FhirService uses Send for /auth
        /// and SendAsync for templates.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(Send(request, cancellationToken));
    }
}
