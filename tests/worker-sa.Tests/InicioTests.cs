/*
 * Checks how the INI is loaded: the sample file, a Latin-1 file with host:port and an accented
 * plain password, and a path that does not exist, which must throw ArgumentException.
 */
using System.Text;
using Npgsql;
using worker_sa.Entity;
using Xunit;

namespace worker_sa.Tests
{
    public class InicioTests
    {
        private static void CarregarIni(string caminho)
        {
            // CarregarVariaveis reads the INI path from this variable, so each call loads
            // whichever file was set last.
            Environment.SetEnvironmentVariable("WorkerSA__caminhoIniWindows", caminho);
            Conexao.CarregarVariaveis();
        }

        [Fact]
        public void LeOIniDasConfiguracoesComSenhaCriptografadaOuSimples()
        {
            CarregarIni(Path.Combine(BancoDeTeste.Raiz, "stubs", "workerSA.ini"));
            NpgsqlConnectionStringBuilder stringConexao = new NpgsqlConnectionStringBuilder(Program.MontarStringConexao());
            // 5432 is also Npgsql's default port, which MontarStringConexao leaves in place when
            // ServerName has no ":port".
            Assert.Equal(("127.0.0.1", 5432, "smart", "smart", "smart"), (stringConexao.Host, stringConexao.Port, stringConexao.Database, stringConexao.Username, stringConexao.Password));
            Assert.Equal("WORKERSA", Conexao.UserId);

            string ini = Path.GetTempFileName();
            // LogId becomes Username, LogPass becomes Password and DataBase becomes Database,
            // while "banco.hospital:5433" is split into host and port. Writing in Latin-1 checks
            // that "sénha" is decoded correctly.
            File.WriteAllText(ini, "[SMART]\nServerName=banco.hospital:5433\nLogId=worker\nLogPass=sénha\nUserId=OPERADOR\nDataBase=smart_prod\n", Encoding.Latin1);
            CarregarIni(ini);
            stringConexao = new NpgsqlConnectionStringBuilder(Program.MontarStringConexao());
            Assert.Equal(("banco.hospital", 5433, "smart_prod", "worker", "sénha"), (stringConexao.Host, stringConexao.Port, stringConexao.Database, stringConexao.Username, stringConexao.Password));
            File.Delete(ini);

            // A path whose folder does not exist must fail with this message.
            ArgumentException erro = Assert.Throws<ArgumentException>(() => CarregarIni(Path.Combine(Path.GetTempPath(), "nao-existe", "workerSA.ini")));
            Assert.Contains("Não foi possível ler o arquivo INI SMART", erro.Message);
        }
    }
}
