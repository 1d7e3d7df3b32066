/*
 * Checks the rows that res_fenretix and nwa get over one or two worker cycles: an E row for the
 * CBO-less summary, a refused summary sent again in its own row, and the counters behind the ids.
 */
using Microsoft.Extensions.DependencyInjection;
using worker_sa.Interface;
using Xunit;

namespace worker_sa.Tests
{
    public class LogResFenretixTests
    {
        /// <summary>
        /// The column order sets the indexes used below: 0 pac, 1 num, 2 cth, 3 status, 4 mensagem,
        /// 5 ntentativa, 6 and 7 the request and reply NWA ids, 8 login, 9 perfil, 10 resend time.
        /// </summary>
        private const string ConsultaLog = "SELECT rsp_pac, rsp_num, rsp_cth, rsp_status, rsp_mensagem, rsp_ntentativa, rsp_nwa_id_envio, rsp_nwa_id_retorno, rsp_usr_login, rsp_perfil, rsp_dthr_reenvio FROM res_fenretix ORDER BY rsp_num";

        [Fact]
        public async Task SumarioSemCboFicaComErroENaoEEnviado()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            await banco.ExecutarCiclo();

            string[] log = Assert.Single(banco.Consultar(ConsultaLog), l => l[0] == "1005");
            // 1005 is the third summary handled, so rsp_num is 3. It has no NWA ids because
            // nothing was sent, and its login WORKERSA is the INI's UserId.
            Assert.Equal(new[] { "1005", "3", "1", "E", "Profissional executante sem CBO", "1", null, null, "WORKERSA", "S", null }, log);
            Assert.DoesNotContain(banco.Barramento.Envios, e => e.Contains("\"1005.1.1\""));
        }

        [Fact]
        public async Task SumarioRecusadoFicaEmREEReenviadoNaMesmaLinha()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            await banco.ExecutarCiclo();
            // Sent summaries get the message "code - error", for example "422 - CPF do paciente
            // ausente" or "201 - ". The E row gets the validation text alone.
            Assert.Equal(new[] { "1001 S 201 - ", "1004 R 422 - CPF do paciente ausente", "1005 E Profissional executante sem CBO", "1002 S 201 - ", "1003 S 201 - " },
                banco.Consultar(ConsultaLog).Select(l => $"{l[0]} {l[3]} {l[4]}"));
            // Four summaries sent, two NWA rows each.
            Assert.Equal("8", banco.Consultar("SELECT count(*) FROM nwa")[0][0]);

            // Only 1004, still in R, is posted again. Rows in S are not resent, and 1005 never is.
            await banco.ExecutarCiclo();
            Assert.Equal(5, banco.Barramento.Envios.Count);
            Assert.Contains("\"1004.1.1\"", banco.Barramento.Envios[4]);
            List<string[]> logs = banco.Consultar(ConsultaLog);
            Assert.Equal(5, logs.Count);
            string[] reenvio = logs[1];
            // The resend reuses row rsp_num 2 with tentativa 2. It gets R again because the CPF is
            // still missing, and its new NWA ids are 9 and 10, right after the 8 from the first
            // cycle.
            Assert.Equal(new[] { "1004", "2", "1", "R", "2", "9", "10" }, reenvio[..4].Concat(reenvio[5..8]));
            Assert.NotNull(reenvio[10]);
            // NWA 9 holds the JSON request body despite the column's name.
            Assert.StartsWith("{\"variables\"", banco.Consultar("SELECT \"NWA_XML\" FROM nwa WHERE \"NWA_ID\" = 9")[0][0]);
        }

        [Fact]
        public async Task NumerosDoCntSeguemUmAoOutro()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            int[] ids = await banco.NoEscopo(async provedor =>
            {
                ILogResFenretixService log = provedor.GetRequiredService<ILogResFenretixService>();
                return new[] { await log.GerarProximoId("TST", 1), await log.GerarProximoId("TST", 1), await log.GerarProximoId("TST", 2), await log.GerarNwa("descrição", "conteúdo"), await log.GerarNwa("outra", "") };
            });

            // Each name and number pair has its own sequence: ("TST",1) gives 1 then 2, and
            // ("TST",2) starts again at 1. NWA ids start at 1 in a fresh database.
            Assert.Equal(new[] { 1, 2, 1, 1, 2 }, ids);
            Assert.Equal(new[] { "1 descrição conteúdo", "2 outra " }, banco.Consultar("SELECT \"NWA_ID\", \"NWA_DESCRICAO\", \"NWA_XML\" FROM nwa ORDER BY 1").Select(l => string.Join(" ", l)));
        }
    }
}
