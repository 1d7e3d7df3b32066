/*
 * End-to-end tests of sending summaries against the sample database: a full worker run, refused
 * and disabled authentication, an agreement without integration parameters, and an unreachable
 * bus. Each test builds its own BancoDeTeste and checks both the request bodies captured by the
 * handler and the rows in res_fenretix.
 */
using System.Net;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace worker_sa.Tests
{
    public class FhirServiceTests
    {
        /// <summary>
        /// Numeric segments index arrays and the others name properties, so
        /// "procedimentos.0.numeroAutorizacao" reads variables.procedimentos[0].numeroAutorizacao.
        /// A JSON null prints as "", and a missing property throws KeyNotFoundException.
        /// </summary>
        private static string Texto(JsonElement elemento, string caminho) =>
            caminho.Split('.').Aggregate(elemento, (atual, parte) => int.TryParse(parte, out int i) ? atual[i] : atual.GetProperty(parte)).ToString();

        [Fact]
        public async Task UmCicloDoWorkerEnviaOsTresTiposComOsCamposMapeados()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            // Single also checks that the Worker is the only hosted service registered.
            IHostedService worker = banco.Provedor.GetServices<IHostedService>().Single();
            await worker.StartAsync(CancellationToken.None);
            // Polls every 100 ms, up to 300 times (about 30 s), until the five sample summaries
            // each have a log row.
            for (int espera = 0; espera < 300 && banco.Consultar("SELECT 1 FROM res_fenretix").Count < 5; espera++)
            {
                await Task.Delay(100);
            }
            await worker.StopAsync(CancellationToken.None);

            (HttpRequestMessage Requisicao, string Corpo) autenticacao = Assert.Single(banco.Barramento.Requisicoes, r => r.Requisicao.RequestUri.AbsolutePath == "/auth");
            Assert.Equal("http://127.0.0.1:5080/auth {\"username\":\"smart\",\"password\":\"smart\"}", $"{autenticacao.Requisicao.RequestUri} {autenticacao.Corpo}");
            List<(HttpRequestMessage Requisicao, string Corpo)> envios = banco.Barramento.Requisicoes.Except(new[] { autenticacao }).ToList();
            // The template id is the one BuscarIdTemplate("1") returns, and token-1 comes from the
            // default /auth reply.
            Assert.All(envios, e => Assert.Equal("http://127.0.0.1:5080/template/5f0c2a7e9b3d4c1a8e6f7b2d9c0a1e34 Bearer token-1", $"{e.Requisicao.RequestUri} {e.Requisicao.Headers.Authorization}"));
            // ToDictionary throws on a repeated key, so this also checks that each attendance was
            // sent only once.
            Dictionary<string, JsonElement> porAtendimento = envios.Select(e => JsonDocument.Parse(e.Corpo).RootElement.GetProperty("variables"))
                .ToDictionary(v => Texto(v, "idAtendimentoSistemaOrigem"));
            // The keys follow the send order. 1005 is missing because it has no CBO and is never
            // sent, and 1004 is sent and then refused for its CPF. 1003 is a TRATAMENTO with no
            // CthNum, so its id has only two parts.
            Assert.Equal(new[] { "1001.1.1", "1004.1.1", "1002.1.1", "1003.1" }, porAtendimento.Keys);

            // Joins the values at the given paths with " | ", in the order of the paths.
            string Campos(string atendimento, params string[] caminhos) => string.Join(" | ", caminhos.Select(c => Texto(porAtendimento[atendimento], c)));
            // The evolution text comes from the database as "Paciente evoluiu bem.\nAlta com
            // orientações." (see RepositorioTests) and arrives here with a space in place of the
            // line break.
            Assert.Equal("final | 01 | Alta clínica | 02 | 02 | 02 | 09 | Demanda espontânea | 1234567 | 12345678909 | 225125 | 11122233344 | 2.16.840.1.113883.3.999 | Paciente evoluiu bem. Alta com orientações.",
                Campos("1001.1.1", "statusPerfilDocumento", "tipodeAltaAtendimento", "descricaoTipodeAltaAtendimento", "modalidadeAssistencial", "tipoAtendimento", "caraterAtendimento",
                    "procedenciaAtendimento", "descricaoProcedenciaAtendimento", "cnesExecutor", "cpfPaciente", "cboProfissionalExecutante", "cpfProfissionalExecutante", "oidSistemaOrigem", "resumoEvolucaoClinica"));
            // numeroAutorizacao carries SmmCtleCnv AUT-1001 rather than the guide GUIA-1001,
            // codigoTuss carries SmmPreCcv, and the repository's RclStat "L" arrives as
            // "completed".
            Assert.Equal("Hemograma completo com plaquetas | AUT-1001 | completed | 225125 | 40304361 | 1234567",
                Campos("1001.1.1", "procedimentos.0.descricaoProcedimento", "procedimentos.0.numeroAutorizacao", "procedimentos.0.statusLaudo", "procedimentos.0.cboProfissionalExecutante", "procedimentos.0.codigoTuss", "procedimentos.0.cnesExecutor"));
            // The second allergy has no CATMAT code in the repository, yet it is sent with
            // codigoAlergia "1003".
            Assert.Equal("medication | BR0267680 | Dipirona sódica 500 mg | confirmed | high | environment | 1003 | Látex | unconfirmed | low | active",
                Campos("1001.1.1", "alergias.0.categoriaSubstanciaAlergia", "alergias.0.codigoAlergia", "alergias.0.descricaoAlergia", "alergias.0.confirmacaoAlergia", "alergias.0.gravidadeAlergia",
                    "alergias.1.categoriaSubstanciaAlergia", "alergias.1.codigoAlergia", "alergias.1.descricaoAlergia", "alergias.1.confirmacaoAlergia", "alergias.1.gravidadeAlergia", "alergias.1.statusAlergia"));
            // The repository reads "J18  S" for this diagnosis with an extra space, and the body
            // carries "J18". A principal flag of S gives "AD", and N gives an empty or null value,
            // shown as the trailing "".
            Assert.Equal("J18 | Pneumonia nao especificada | active | AD | encounter diagnosis | I10 | resolved | ",
                Campos("1001.1.1", "condicoesClinicas.0.codigoDiagnosticoCID", "condicoesClinicas.0.descricaoDiagnosticoCID", "condicoesClinicas.0.statusDiagnostico", "condicoesClinicas.0.tipoDiagnosticoPrincipal",
                    "condicoesClinicas.0.tipoDiagnostico", "condicoesClinicas.1.codigoDiagnosticoCID", "condicoesClinicas.1.statusDiagnostico", "condicoesClinicas.1.tipoDiagnosticoPrincipal"));
            // idPrescricao repeats the attendance id, 1001.1.1.
            Assert.Equal("active | Repouso e hidratação | option | BR0267680 | Dipirona sódica 500 mg, Comprimido | 1 comprimido de 6 em 6 horas Por 5 dias. | order | 026 | 1 | 12345 | 1001.1.1",
                Campos("1001.1.1", "planoCuidados.0.statusPlanoCuidados", "planoCuidados.0.textoPlanoCuidados", "planoCuidados.0.tipoPlanoCuidados", "medicamentos.0.codigoCatmat", "medicamentos.0.descricaoMedicamentoCatmat",
                    "medicamentos.0.posologiaPrescricao", "medicamentos.0.tipoPrescricao", "medicamentos.0.viaPrescricao", "medicamentos.0.codigoUnidadeMedidaPrescricao", "medicamentos.0.crmMedicoAssinante1Prescricao", "medicamentos.0.idPrescricao"));
            // 1002 is a PARCIAL summary and goes as "preliminary", while the INTERNACAO and
            // TRATAMENTO summaries go as "final".
            Assert.Equal("preliminary | 99 | 04 | 01 | 11 | Retorno | AUT-1002", Campos("1002.1.1", "statusPerfilDocumento", "tipodeAltaAtendimento", "modalidadeAssistencial", "caraterAtendimento", "procedenciaAtendimento", "descricaoProcedenciaAtendimento", "procedimentos.0.numeroAutorizacao"));
            // 1003 has HspModalidade "HD" in the repository but an empty modalidadeAssistencial,
            // while its HspProced "09" is passed through.
            Assert.Equal("final |  | 09 | Demanda espontânea | AUT-1003", Campos("1003.1", "statusPerfilDocumento", "modalidadeAssistencial", "procedenciaAtendimento", "descricaoProcedenciaAtendimento", "procedimentos.0.numeroAutorizacao"));
        }
    

        [Fact]
        public async Task AutenticacaoRecusadaNaoEnviaNadaESemAutenticacaoNaoPedeToken()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            Func<HttpRequestMessage, string, HttpResponseMessage> padrao = banco.Barramento.Responder;
            // Every request, /auth included, now gets 401.
            banco.Barramento.Responder = (requisicao, corpo) => BarramentoDeTeste.Json(HttpStatusCode.Unauthorized, "{}");
            await banco.ExecutarCiclo();
            Assert.Empty(banco.Barramento.Envios);
            // Only the CBO-less summary 1005 gets a row, with E. The others are neither sent nor
            // logged while the token is refused.
            Assert.Equal(new[] { "1005 E" }, banco.Consultar("SELECT rsp_pac, rsp_status FROM res_fenretix").Select(l => string.Join(" ", l)));

            banco.Barramento.Responder = padrao;
            banco.Barramento.Requisicoes.Clear();
            // Turning the AUTENTICACAO integration parameter off makes Autenticar return "". The
            // placeholder put into 1003's evolution checks the {{KEY}} substitution.
            banco.Executar("UPDATE pin SET pin_valor = 'N' WHERE pin_config = 'AUTENTICACAO'; UPDATE hsp SET hsp_rel_alta_evolucao = 'Enviado por {{USUARIO}}' WHERE hsp_pac = 1003");
            await banco.ExecutarCiclo();
            // 1001, 1004, 1002 and 1003 are sent. 1005 is skipped again for its missing CBO.
            Assert.Equal(4, banco.Barramento.Envios.Count);
            Assert.All(banco.Barramento.Requisicoes, r => Assert.Null(r.Requisicao.Headers.Authorization));
            // 1003 is sent last, so it is at index 3, with {{USUARIO}} replaced by smart.
            Assert.Contains("\"resumoEvolucaoClinica\":\"Enviado por smart\"", banco.Barramento.Envios[3]);
        }

        [Fact]
        public async Task ConvenioSemParametrosDeIntegracaoPulaSoOSeuSumario()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            // Moves 1001 onto agreement C02, whose only parameter is INTEGRACAO_RES '2'.
            // RepositorioTests shows that BuscarIdTemplate("2") is null.
            banco.Executar("INSERT INTO cnv VALUES ('C02', 'N'); INSERT INTO cnv_parm VALUES ('C02', 'INTEGRACAO_RES', '2'); UPDATE hsp SET hsp_cnv = 'C02' WHERE hsp_pac = 1001; UPDATE cth SET cth_cnv_cod = 'C02' WHERE cth_pac_reg = 1001");
            await banco.ExecutarCiclo();

            // 1001 gets no row at all, and the other four keep their usual outcomes in rsp_num
            // order.
            Assert.Equal(new[] { "1004 R", "1005 E", "1002 S", "1003 S" }, banco.Consultar("SELECT rsp_pac, rsp_status FROM res_fenretix ORDER BY rsp_num").Select(l => string.Join(" ", l)));
            Assert.DoesNotContain(banco.Barramento.Envios, e => e.Contains("\"1001.1.1\""));
        }

        [Fact]
        public async Task BarramentoForaDoArDeixaCadaSumarioEmR()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            Func<HttpRequestMessage, string, HttpResponseMessage> padrao = banco.Barramento.Responder;
            // Authentication still works, but every template post throws as if the connection were
            // refused.
            banco.Barramento.Responder = (requisicao, corpo) => requisicao.RequestUri.AbsolutePath == "/auth"
                ? padrao(requisicao, corpo)
                : throw new HttpRequestException("Conexão recusada");
            await banco.ExecutarCiclo();

            // Each attempted send uses two NWA ids, one for the request and one for the reply:
            // 1001 gets 1 and 2, 1004 gets 3 and 4, 1002 gets 5 and 6, and 1003 gets 7 and 8. 1005
            // is never sent, so its reply id is NULL and the join leaves a trailing space.
            Assert.Equal(new[] { "1001 R Conexão recusada 2", "1004 R Conexão recusada 4", "1005 E Profissional executante sem CBO ", "1002 R Conexão recusada 6", "1003 R Conexão recusada 8" },
                banco.Consultar("SELECT rsp_pac, rsp_status, rsp_mensagem, rsp_nwa_id_retorno FROM res_fenretix ORDER BY rsp_num").Select(l => string.Join(" ", l)));
        }
    }
}
