/*
 * Query tests of ISumarioDeAltaRepository against the sample database: the summary search, its
 * exclusion by earlier log rows, the start date and interval from the ini table, and the detail
 * queries. Each call resolves the repository in a fresh scope through BancoDeTeste.NoEscopo.
 */
using Microsoft.Extensions.DependencyInjection;
using worker_sa.DTOs;
using worker_sa.Interface;
using Xunit;

namespace worker_sa.Tests
{
    public class RepositorioTests
    {
        /// <summary>
        /// Resolving in a new scope for each call gives each call its own DbContext.
        /// </summary>
        private static Task<T> NoRepositorio<T>(BancoDeTeste banco, Func<ISumarioDeAltaRepository, Task<T>> acao) =>
            banco.NoEscopo(provedor => acao(provedor.GetRequiredService<ISumarioDeAltaRepository>()));

        /// <summary>
        /// The search window starts at BuscarDataInicial, so it follows the ini settings tested
        /// below.
        /// </summary>
        private static Task<List<SumarioDeAltaDTO>> Sumarios(BancoDeTeste banco) =>
            NoRepositorio(banco, async repositorio => await repositorio.ObterSumariosDeAlta(await repositorio.BuscarDataInicial()));

        [Fact]
        public async Task ObterSumariosDeAltaTrazOsTresTiposDoExemplo()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            List<SumarioDeAltaDTO> sumarios = await Sumarios(banco);

            // The results come grouped as INTERNACAO, then PARCIAL, then TRATAMENTO. The
            // TRATAMENTO summary has a null CthNum, which prints as nothing.
            Assert.Equal(new[] { "INTERNACAO 1001 1", "INTERNACAO 1004 1", "INTERNACAO 1005 1", "PARCIAL 1002 1", "TRATAMENTO 1003 " },
                sumarios.Select(s => $"{s.tipoBusca} {s.hspPac} {s.CthNum}"));
            SumarioDeAltaDTO internacao = sumarios[0];
            Assert.Equal(("1234567", "12345678909", "11122233344", "225125", "1", "S", "D", "E"),
                (internacao.EmpCnes, internacao.PacNumCpf, internacao.PsvCpf, internacao.EspCboTiss, internacao.CnvParmValor, internacao.CnvIndGuiaItem, internacao.HspModAss, internacao.HspProcedenciaAlta));
            // 1004 lacks the CPF that the bus refuses, and 1005 lacks the CBO that gives it status
            // E.
            Assert.Null(sumarios[1].PacNumCpf);
            Assert.Null(sumarios[2].EspCboTiss);
            Assert.Equal(("09", "HD"), (sumarios[4].HspProced, sumarios[4].HspModalidade));
        }

        [Fact]
        public async Task SumarioLogadoComPerfilSSaiDaBuscaEVoltaComStatusR()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            // A row with perfil S and status S takes its summary out of the search: here 1001 and
            // 1003, the latter with rsp_cth NULL like its CthNum. 1002 stays because its perfil is
            // N.
            banco.Executar("INSERT INTO res_fenretix (rsp_pac, rsp_num, rsp_hsp, rsp_cth, rsp_perfil, rsp_status) VALUES (1001, 1, 1, 1, 'S', 'S'), (1003, 2, 1, NULL, 'S', 'S'), (1002, 3, 1, 1, 'N', 'S')");
            Assert.Equal(new[] { 1004, 1005, 1002 }, (await Sumarios(banco)).Select(s => s.hspPac));

            // With status R the same rows no longer exclude anything.
            banco.Executar("UPDATE res_fenretix SET rsp_status = 'R'");
            Assert.Equal(new[] { 1001, 1004, 1005, 1002, 1003 }, (await Sumarios(banco)).Select(s => s.hspPac));
        }

        [Fact]
        public async Task DataInicialEIntervaloSeguemATabelaIni()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            async Task<double> DiasAtras(string periodo, string tipo)
            {
                // The values are spliced in as SQL literals, either quoted text or NULL.
                banco.Executar($"UPDATE ini SET ini_valor = {periodo} WHERE ini_cod = 'RSP_PERIOD'; UPDATE ini SET ini_valor = {tipo} WHERE ini_cod = 'RSP_PERDMA'");
                return Math.Round((DateTime.Now - await NoRepositorio(banco, r => r.BuscarDataInicial())).TotalDays);
            }
            Assert.Equal(3, await DiasAtras("'3'", "'D'"));
            // A lowercase 'm' counts as months. The expected value is computed with AddMonths
            // because month lengths vary.
            Assert.Equal(Math.Round((DateTime.Now - DateTime.Now.AddMonths(-2)).TotalDays), await DiasAtras("'2'", "'m'"));
            Assert.Equal(Math.Round((DateTime.Now - DateTime.Now.AddYears(-1)).TotalDays), await DiasAtras("'1'", "'A'"));
            // With both values NULL the start date falls back to 3 days back, the same as '3' with
            // 'D'.
            Assert.Equal(3, await DiasAtras("NULL", "NULL"));

            banco.Executar("UPDATE ini SET ini_valor = '5' WHERE ini_cod = 'RSP_INTER'");
            Assert.Equal(5, await NoRepositorio(banco, r => r.BuscarIntervaloProcessamento()));
            banco.Executar("DELETE FROM ini WHERE ini_cod = 'RSP_INTER'");
            // Without an RSP_INTER row the interval is 1.
            Assert.Equal(1, await NoRepositorio(banco, r => r.BuscarIntervaloProcessamento()));
        }

        [Fact]
        public async Task ConsultasDeDetalheTrazemAsLinhasDoExemplo()
        {
            using BancoDeTeste banco = new BancoDeTeste();
            await NoRepositorio(banco, async r =>
            {
                ProcedimentoDTO internacao = Assert.Single(await r.ObterProcedimentosInternacao(1001, 1, 1));
                Assert.Equal(("HEMO", "40304361", "AUT-1001", "GUIA-1001", null, "L", 10), (internacao.SmmCod, internacao.SmmPreCcv, internacao.SmmCtleCnv, internacao.OsmCtleCnv, internacao.PreCnvDescr, internacao.RclStat, internacao.PsvCod));
                Assert.Equal("AUT-1003", Assert.Single(await r.ObterProcedimentosTam(1003, 1)).SmmCtleCnv);
                // Cth 2 of attendance 1001 has no procedures.
                Assert.Empty(await r.ObterProcedimentosInternacao(1001, 1, 2));

                List<AlergiaDTO> alergias = await r.ObterAlergias(1001, 1);
                // The second allergy has a null CATMAT code, which prints as nothing before "
                // environment".
                Assert.Equal(new[] { "BR0267680 medication", " environment" }, alergias.Select(a => $"{a.CadCatmatCod} {a.CategoriaSubstancia}"));
                Assert.Equal(new[] { "J18  S", "I10 N" }, (await r.ObterProblemasDiagnosticos(1001, 1)).Select(p => $"{p.CidCod} {p.PdgPrincipal}"));
                Assert.Equal("Repouso e hidratação", Assert.Single(await r.ObterPlanoCuidados(1001, 1)).DpdDescr);
                MedicamentoDTO medicamento = Assert.Single(await r.ObterMedicamentos(1001, 1));
                Assert.Equal(("BR0267680", 12345, "026", 1), (medicamento.CadCatmatCod, medicamento.PsvCrm, medicamento.BviViaRndsCod, medicamento.UndMedRndsCod));
                Assert.Equal("225125 S", string.Join(",", (await r.ObterEspecialidadesMedicas(10)).Select(e => $"{e.EspCboTiss3} {e.EsmDefault}")));
                Assert.Equal("1234567", (await r.BuscarEmpresa("999")).EmpCnes);
                Assert.Equal("N", (await r.BuscarCfg()).CfgIndHomecare);
                Assert.Equal(7, (await r.BuscarParametrosIntegracao()).Count(p => p.UinCod == 1));
                // The template for INTEGRACAO_RES "1" exists and "2" has none, which is what the
                // agreement test relies on.
                Assert.Equal("5f0c2a7e9b3d4c1a8e6f7b2d9c0a1e34", await r.BuscarIdTemplate("1"));
                Assert.Null(await r.BuscarIdTemplate("2"));
                // The evolution keeps its line break here, and the sent body turns it into a
                // space.
                Assert.Equal("Paciente evoluiu bem.\nAlta com orientações.", await r.BuscarAltaEvolucao(1001, 1));
                return true;
            });
        }
    }
}
