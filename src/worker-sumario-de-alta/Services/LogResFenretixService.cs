/*
 * Records the result of each discharge-summary send: it keeps one ResFenretixs row per patient,
 * hsp number and cth number with profile "S", stores message content as Nwa rows, and draws
 * numbers for both from the Cnts counter table. Every method saves through the shared
 * SumarioDeAltaDb at once.
 */
using Microsoft.EntityFrameworkCore;
using worker_sa.Context;
using worker_sa.DTOs;
using worker_sa.Entity;
using worker_sa.Entity.worker_sa.Entity;
using worker_sa.Interface;

namespace worker_sa.Services
{
    public class LogResFenretixService : ILogResFenretixService
    {
        private readonly SumarioDeAltaDb _context;

        public LogResFenretixService(SumarioDeAltaDb context)
        {
            _context = context;
        }

        public async Task GerarLogResFenretix(int idNwaEnvio, int idNwaRetorno, int hspPac, short hspNum, int? cthNum, string status, int statusCode, string error)
        {
            //O registro do sumário é o mesmo que a busca de sumários de alta consulta
            LogResFenretixDTO log = await _context.ResFenretixs
                .FirstOrDefaultAsync(r => r.RspPac == hspPac && r.RspHsp == hspNum && r.RspCth == cthNum && r.RspPerfil == "S");

            // A first send creates the row with RspNum drawn from the "RSP" counter; a match
            // instead counts another attempt, a null count counting as 0, so null becomes 1 and 2
            // becomes 3.
            if (log == null)
            {
                log = new LogResFenretixDTO
                {
                    RspPac = hspPac,
                    RspNum = await GerarProximoId("RSP", 1),
                    RspHsp = hspNum,
                    RspCth = cthNum,
                    RspPerfil = "S",
                    RspNtentativa = 1,
                    RspDthr = DateTime.Now,
                    RspDthrGeracao = DateTime.Now
                };
                _context.ResFenretixs.Add(log);
            }
            else
            {
                //Reenvio de um sumário que ficou com status R
                log.RspNtentativa = (log.RspNtentativa ?? 0) + 1;
                log.RspDthrReenvio = DateTime.Now;
            }

            // These fields are overwritten on every call, new row or resend.
            log.RspStatus = status;
            log.RspDthrEnvio = DateTime.Now;
            // A zero id is stored as null rather than as a reference.
            log.RspNwaIdEnvio = idNwaEnvio == 0 ? null : idNwaEnvio;
            log.RspNwaIdRetorno = idNwaRetorno == 0 ? null : idNwaRetorno;
            // Status code 0 keeps the error text alone; 404 with "not found" gives "404 - not
            // found".
            log.RspMensagem = statusCode == 0 ? error : $"{statusCode} - {error}";
            log.RspUsrLogin = Conexao.UserId;

            await _context.SaveChangesAsync();
        }

        public async Task<int> GerarNwa(string descricao, string conteudo)
        {
            int idNwa = await GerarProximoId("NWA", 1);

            _context.Nwas.Add(new Nwa
            {
                NwaId = idNwa,
                NwaDescricao = descricao,
                NwaXml = conteudo
            });
            await _context.SaveChangesAsync();

            return idNwa;
        }

        public async Task<int> GerarProximoId(string cntTipo, int cntSerie)
        {
            Cnt cnt = await _context.Cnts.FirstOrDefaultAsync(c => c.Tipo == cntTipo && c.Serie == cntSerie);

            if (cnt == null)
            {
                cnt = new Cnt { Tipo = cntTipo, Serie = (short)cntSerie, Numero = 0 };
                _context.Cnts.Add(cnt);
            }

            // A missing counter is created at 0, so its first number is 1; saving here commits the
            // increment before the caller uses the number.
            cnt.Numero = (cnt.Numero ?? 0) + 1;
            await _context.SaveChangesAsync();

            return cnt.Numero.Value;
        }
    }
}
