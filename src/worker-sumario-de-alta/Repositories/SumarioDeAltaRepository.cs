/*
 * Reads, through one Entity Framework Core context, the rows a worker needs: which hsp records to
 * process, and the rows linked to each of them. BuscarDataInicial and BuscarIntervaloProcessamento
 * turn ini settings stored under the SMART group into a start date and an interval, and fall back
 * to defaults when a setting is missing or invalid. ObterSumariosDeAlta takes a start date of that
 * kind and returns rows carrying hsp_pac, hsp_num and cth_num. The other readers take those values
 * as keys. Most reads are raw SQL mapped onto DTO sets, with arguments passed as numbered
 * placeholders.
 */
using Microsoft.EntityFrameworkCore;
using worker_sa.Context;
using worker_sa.DTOs;
using worker_sa.Interface;

namespace worker_sa.Repositories
{
    /// <summary>
    /// Implements ISumarioDeAltaRepository as a set of independent read-only queries. No method
    /// writes to the database or keeps state between calls apart from the shared context.
    /// </summary>
    public class SumarioDeAltaRepository : ISumarioDeAltaRepository
    {
        /// <summary>
        /// Every method queries through this one instance. EF Core does not support overlapping
        /// operations on a single context, so callers must await each call before starting the next
        /// on the same repository.
        /// </summary>
        private readonly SumarioDeAltaDb _context;

        /// <summary>
        /// Keeps the given context. The repository never disposes it, so whoever created the
        /// context controls its lifetime.
        /// </summary>
        public SumarioDeAltaRepository(SumarioDeAltaDb context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the HspRelAltaEvolucao text of the hsp row matching both keys. The result is
        /// null when no row matches or when the column itself is null.
        /// </summary>
        public async Task<string> BuscarAltaEvolucao(int hspPac, short hspNum)
        {
            // Projecting to an anonymous type means only that one column is selected. The
            // null-conditional after FirstOrDefaultAsync turns "no row" into a null result instead
            // of an exception.
            return (await _context.Hsps
                .Where(h => h.HspPac == hspPac && h.HspNum == hspNum)
                .Select(h => new { h.HspRelAltaEvolucao })
                .FirstOrDefaultAsync())?.HspRelAltaEvolucao;
        }

        /// <summary>
        /// Returns the first Cfgs row, or null when the table is empty.
        /// </summary>
        public async Task<CfgDTO> BuscarCfg()
        {
            // No ordering is applied, so if Cfgs holds several rows the database decides which one
            // comes first. The query runs synchronously, and the method's task is already complete
            // when it returns.
            return _context.Cfgs.FirstOrDefault();
        }

        /// <summary>
        /// Finds the emp row reached from a gcc code through str (gcc.gcc_str_cod to str, then
        /// str.str_emp_cod to emp). It returns that row as an EmpresaDTO holding only emp_cnes, or
        /// null when the chain has no match.
        /// </summary>
        public async Task<EmpresaDTO> BuscarEmpresa(string gccCod)
        {
            // The {0} placeholder is bound to gccCod as a database parameter rather than pasted
            // into the SQL text. When several rows match, FirstOrDefaultAsync keeps whichever the
            // database returns first.
            return await _context.Set<EmpresaDTO>()
                            .FromSqlRaw(@"
                                 SELECT emp.emp_cnes
                                   FROM gcc 
                                        INNER JOIN str ON ( str.str_cod = gcc.gcc_str_cod )   
                                        INNER JOIN emp ON ( emp.emp_cod = str.str_emp_cod )   
                                   WHERE 	 	 	 
                                       ( gcc.gcc_cod = {0} ) ", gccCod)
                            .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Computes the earliest date to search from, using two ini rows. RSP_PERIOD gives the
        /// count and RSP_PERDMA gives the unit: D for days, M for months, A for years. Both queries
        /// run synchronously, and the result is wrapped in an already completed task.
        /// </summary>
        public Task<DateTime> BuscarDataInicial()
        {
            // Reads the count as text. It is null when the ini row does not exist, and the
            // TryParse below treats that the same as a bad value.
            string parametroDataIni = (from p in _context.Inis
                                       where
                                               (p.IniIngCod == "SMART" && p.IniCod == "RSP_PERIOD")
                                       select p.IniValor).FirstOrDefault();

            // Reads the unit letter. It is compared case-insensitively below, so "m" and "M" both
            // mean months.
            string tipoPeriodo = (from p in _context.Inis
                                  where
                                          (p.IniIngCod == "SMART" && p.IniCod == "RSP_PERDMA")
                                  select p.IniValor).FirstOrDefault();

            // Any count that is missing, not an integer, zero or negative becomes 3. For example,
            // "abc", "0" and "-2" all give 3, while "5" stays 5.
            if (!int.TryParse(parametroDataIni, out var intervalo) || intervalo <= 0)
                intervalo = 3;

            // An empty or blank unit becomes "D". With both settings missing, the result is
            // therefore now minus 3 days.
            tipoPeriodo = string.IsNullOrWhiteSpace(tipoPeriodo) ? "D" : tipoPeriodo;

            var dataIni = DateTime.Now;

            // Worked example: RSP_PERIOD "5" with RSP_PERDMA "m" gives DateTime.Now.AddMonths(-5).
            // The same count with unit "X" falls through to the default branch and gives five days
            // back.
            switch (tipoPeriodo.ToUpper())
            {
                case "D":
                    dataIni = DateTime.Now.AddDays(-intervalo);
                    break;
                case "M":
                    dataIni = DateTime.Now.AddMonths(-intervalo);
                    break;
                case "A":
                    dataIni = DateTime.Now.AddYears(-intervalo);
                    break;
                // Any unit other than D, M or A is handled exactly like D.
                default:
                    dataIni = DateTime.Now.AddDays(-intervalo);
                    break;
            }

            // The date uses the local clock through DateTime.Now. It is returned through
            // Task.FromResult to fit the asynchronous interface.
            return Task.FromResult(dataIni);
        }

        /// <summary>
        /// Reads the RSP_INTER ini value as a positive number and returns it. The unit of the
        /// number is decided by the caller.
        /// </summary>
        public Task<double> BuscarIntervaloProcessamento()
        {
            // Gives null when the RSP_INTER row does not exist. TryParse then fails, and the
            // default below applies.
            string parametroIntervalo = (from p in _context.Inis
                                         where
                                                 (p.IniIngCod == "SMART" && p.IniCod == "RSP_INTER")
                                         select p.IniValor).FirstOrDefault();


            // double.TryParse without a format provider uses the current culture, so the decimal
            // separator accepted depends on the machine. A missing, unparsable, zero or negative
            // value becomes 1. For example, "0" gives 1, while "2.5" gives 2.5 wherever the
            // culture uses a dot as its decimal separator.
            if (!double.TryParse(parametroIntervalo, out double intervaloParam) || intervaloParam <= 0)
                intervaloParam = 1;

            // Wrapped in an already completed task, like BuscarDataInicial.
            return Task.FromResult(intervaloParam);
        }

        /// <summary>
        /// Returns the hsp records to process since dataIni. The result is the union of three
        /// selections, each tagged in tipo_busca with the literal 'INTERNACAO', 'PARCIAL' or
        /// 'TRATAMENTO', and every branch selects the same columns in the same order.
        /// </summary>
        public async Task<List<SumarioDeAltaDTO>> ObterSumariosDeAlta(DateTime dataIni)
        {
            // The {0} placeholder appears three times and is bound to dataIni each time. Branch
            // one filters on cth_dthr_fin; branches two and three filter on hsp_dthra. Each branch
            // keeps a record only when res_fenretix has no rsp_perfil 'S' row for it, or has such
            // a row with rsp_status 'R'. The third branch matches res_fenretix on hsp and pac
            // only, because it does not join cth. The inner joins drop a record in three cases:
            // its psv has no esm row with esm_default 'S', its cnv has no cnv_parm row
            // 'INTEGRACAO_RES', or any other joined row is missing. UNION removes duplicate rows,
            // and the ORDER BY sorts alphabetically on tipo_busca, so INTERNACAO rows come first,
            // then PARCIAL, then TRATAMENTO, each group sorted by hsp_dthre.
            return await _context.Set<SumarioDeAltaDTO>()
            .FromSqlRaw(@"
                          SELECT    
		                            'INTERNACAO'   tipo_busca, 
		                            hsp.hsp_pac,  
		                            hsp.hsp_num,              
		                            hsp.hsp_str_cod,
		                            hsp.hsp_trat_int,  
		                            hsp.hsp_modalidade,
		                            hsp.hsp_tpa,
		                            hsp.hsp_dthra,
		                            hsp.hsp_dthre,           
		                            hsp.hsp_stat,
		                            hsp.hsp_mod_ass,            
		                            hsp.hsp_tipo,		
		                            hsp.hsp_procedencia_alta,
		                            hsp_proced.hsp_p_cod_res,
		                            cth_dthr_fin,
		                            cth_status,
		                            cth_num, 
		                            pac_numcpf,  
		                            emp_cnes,
                                    psv_cpf,
                                    esp_cbo_tiss_3,
                                    cnv_p_valor,
                                    cnv_ind_guia_item
                            FROM hsp               
                                INNER JOIN pac ON ( hsp.hsp_pac = pac.pac_reg )
                                INNER JOIN loc ON ( hsp.hsp_loc = loc.loc_cod )
                                INNER JOIN str ON ( str.str_cod = loc.loc_str )
                                INNER JOIN str str2 ON ( str2.str_cod = str.str_str_cod )
                                INNER JOIN emp ON ( str2.str_emp_cod = emp_cod ) 
                                INNER JOIN cth ON ( hsp.hsp_pac = cth.cth_pac_reg and hsp.hsp_num = cth.cth_hsp_num ) 
                                LEFT OUTER JOIN hsp_proced ON ( hsp_proced.hsp_p_cod = hsp.hsp_hsp_p_cod )
                                INNER JOIN psv ON ( hsp.hsp_mde = psv.psv_cod )  
                                INNER JOIN esm ON ( psv.psv_cod = esm.esm_med AND esm.esm_default = 'S' )
		                        INNER JOIN esp ON ( esm.esm_esp = esp.esp_cod )
                                INNER JOIN cnv on ( cnv_cod = cth_cnv_cod )	
                                INNER JOIN cnv_parm on ( cnv_p_cnv_cod = cnv_cod AND cnv_p_id = 'INTEGRACAO_RES' )	
                                     WHERE 	 	 	 
                                         ( hsp_trat_int = 'I' ) AND  
                                         ( cth_status = 'L' ) AND 
                                         ( hsp.hsp_mda is not null ) AND
                                         ( cth.cth_dthr_fin >=  {0} ) AND                                          
                                         ( not exists ( SELECT 1 FROM res_fenretix 
                                                                                WHERE rsp_hsp = cth_hsp_num AND 
                                                                                      rsp_pac = cth_pac_reg AND 
						                                              rsp_cth = cth_num AND 
                                                                                      rsp_perfil = 'S' ) OR
                                               exists ( SELECT 1 FROM res_fenretix 
                                                                                WHERE  rsp_hsp = cth_hsp_num AND 
                                                                                      rsp_pac = cth_pac_reg AND 
						                                              rsp_cth = cth_num AND 
                                                                                      rsp_perfil = 'S' AND
                                                                                      rsp_status = 'R' ) )
                            UNION
	   

                                  SELECT    
                                        'PARCIAL',
                                         hsp.hsp_pac,  
		                                hsp.hsp_num,              
		                                hsp.hsp_str_cod,
		                                hsp.hsp_trat_int,  
		                                hsp.hsp_modalidade,
		                                hsp.hsp_tpa,
		                                hsp.hsp_dthra,
		                                hsp.hsp_dthre,           
		                                hsp.hsp_stat,
		                                hsp.hsp_mod_ass,            
		                                hsp.hsp_tipo,		
		                                hsp.hsp_procedencia_alta,
		                                hsp_proced.hsp_p_cod_res,
		                                cth_dthr_fin,
		                                cth_status,
		                                cth_num, 
		                                pac_numcpf,  
		                                emp_cnes,
                                        psv_cpf,
                                        esp_cbo_tiss_3,
                                        cnv_p_valor,
                                        cnv_ind_guia_item
                                     FROM hsp               
                                          INNER JOIN pac ON ( hsp.hsp_pac = pac.pac_reg )
                                          INNER JOIN loc ON ( hsp.hsp_loc = loc.loc_cod )
                                          INNER JOIN str ON ( str.str_cod = loc.loc_str )
                                          INNER JOIN str str2 ON ( str2.str_cod = str.str_str_cod )
                                          INNER JOIN emp ON ( str2.str_emp_cod = emp_cod ) 
                                          INNER JOIN cth ON ( hsp.hsp_pac = cth.cth_pac_reg and hsp.hsp_num = cth.cth_hsp_num ) 
                                          LEFT OUTER JOIN hsp_proced ON ( hsp_proced.hsp_p_cod = hsp.hsp_hsp_p_cod )          
                                          INNER JOIN psv ON ( hsp.hsp_mde = psv.psv_cod )  
                                          INNER JOIN esm ON ( psv.psv_cod = esm.esm_med AND esm.esm_default = 'S' )
		                                  INNER JOIN esp ON ( esm.esm_esp = esp.esp_cod )
                                          INNER JOIN cnv on ( cnv_cod = cth_cnv_cod )	
                                          INNER JOIN cnv_parm on ( cnv_p_cnv_cod = cnv_cod AND cnv_p_id = 'INTEGRACAO_RES' )	
                                     WHERE 	 	 	 
                                         ( hsp.hsp_trat_int = 'I' ) AND
                                         ( hsp.hsp_stat = 'E' ) AND 
                                         ( hsp.hsp_mda is null ) AND
                                         ( hsp.hsp_dthra  >= {0} ) AND                                       
                                         ( not exists ( SELECT 1 FROM res_fenretix 
                                                                                WHERE rsp_hsp = cth_hsp_num AND 
                                                                                      rsp_pac = cth_pac_reg AND 
						                                              rsp_cth = cth_num AND 
                                                                                      rsp_perfil = 'S' ) OR
                                               exists ( SELECT 1 FROM res_fenretix 
                                                                                WHERE  rsp_hsp = cth_hsp_num AND 
                                                                                      rsp_pac = cth_pac_reg AND 
						                                              rsp_cth = cth_num AND 
                                                                                      rsp_perfil = 'S' AND
                                                                                      rsp_status = 'R' ) )  
	  
                                UNION

                                  SELECT    
                                         'TRATAMENTO',
                                        hsp.hsp_pac,  
			                            hsp.hsp_num, 
			                            hsp.hsp_str_cod,
			                            hsp.hsp_trat_int,  
			                            hsp.hsp_modalidade,
			                            hsp.hsp_tpa,
			                            hsp.hsp_dthra,
			                            hsp.hsp_dthre,           
			                            hsp.hsp_stat,
			                            hsp.hsp_mod_ass,            
			                            hsp.hsp_tipo,		
			                            hsp.hsp_procedencia_alta,
			                            hsp_proced.hsp_p_cod_res,
			                            null,
			                            null,
			                            null, 
			                            pac_numcpf,  
			                            emp_cnes ,
                                        psv_cpf,
                                        esp_cbo_tiss_3,
                                        cnv_p_valor,
                                        cnv_ind_guia_item
                                     FROM hsp               
                                          INNER JOIN pac ON ( hsp.hsp_pac = pac.pac_reg )         
                                          INNER JOIN str ON ( str.str_cod = hsp_str_cod )
                                          INNER JOIN str str2 ON ( str2.str_cod = str.str_str_cod )
                                          INNER JOIN emp ON ( str2.str_emp_cod = emp_cod )              
                                          LEFT OUTER JOIN hsp_proced ON ( hsp_proced.hsp_p_cod = hsp.hsp_hsp_p_cod )
                                          INNER JOIN psv ON ( hsp.hsp_mde = psv.psv_cod )  
                                          INNER JOIN esm ON ( psv.psv_cod = esm.esm_med AND esm.esm_default = 'S' )
		                                  INNER JOIN esp ON ( esm.esm_esp = esp.esp_cod )
                                          INNER JOIN cnv on ( cnv_cod = hsp_cnv )	
                                          INNER JOIN cnv_parm on ( cnv_p_cnv_cod = cnv_cod AND cnv_p_id = 'INTEGRACAO_RES' )	
                                     WHERE 	 	 	 
                                         ( hsp_trat_int = 'T' AND hsp_modalidade = 'HD' )  AND 
                                         ( hsp.hsp_stat = 'E' ) AND                                        
                                         ( hsp.hsp_dthra  >= {0} ) AND                                        
                                         ( not exists ( SELECT 1 FROM res_fenretix 
                                                                                WHERE rsp_hsp = hsp_num AND 
                                                                                      rsp_pac = hsp_pac AND 
                                                                                      rsp_perfil = 'S' ) OR
                                               exists ( SELECT 1 FROM res_fenretix 
                                                                                WHERE rsp_hsp = hsp_num AND 
                                                                                      rsp_pac = hsp_pac AND 
                                                                                      rsp_perfil = 'S' AND
                                                                                      rsp_status = 'R' ) )   
                            ORDER BY tipo_busca, hsp_dthre", dataIni)
            .AsNoTracking()
            .ToListAsync();
        }

        /// <summary>
        /// Returns the app rows with app_status 'A' for one patient and hsp number, enriched with
        /// tpa_rnds, ale_rnds and cad_catmat columns.
        /// </summary>
        public async Task<List<AlergiaDTO>> ObterAlergias(int hspPac, short hspNum)
        {
            // Only tap is an inner join, so an app row without a tap match is dropped. Any other
            // missing link yields null columns instead. The chain pat to bpt to bul is made of
            // left joins, so one app row can come back several times when a pat has several bpt
            // rows or a bpt has several bul rows.
            return await _context.Set<AlergiaDTO>()
            .FromSqlRaw(@"
                                 SELECT    
                                       app_gravidade, app_status, app_confirmacao, 
                                       tpa_rnds_nome_interno, 
                                       ale_rnds_nome_interno, 
                                       ale_rnds_nome_exibicao, 
                                       app_reg_dthr, 
                                       cad_catmat_cod, 
                                       cad_catmat_princ_atv
                                   FROM app 
                                        INNER JOIN tap ON ( app_tap_cod = tap_cod )   
                                        LEFT JOIN tpa_rnds ON ( tpa_rnds.tpa_rnds_cod = tap.tap_tpa_rnds_cod )
                                        LEFT JOIN ale_rnds ON ( ale_rnds.ale_rnds_cod = app.app_ale_rnds_cod )
                                        LEFT JOIN pat ON ( pat_cod = app.app_pat_cod )
                                        LEFT JOIN bpt on ( bpt_pat_cod = pat_cod )
                                        LEFT JOIN bul on ( bul_med = bpt_bul_med )
                                        LEFT JOIN cad_catmat on ( cad_catmat.cad_catmat_cod = bul.bul_catmat_cod )
                                   WHERE 	 	
                                       ( app_status = 'A' ) AND
                                       ( app_pac_reg = {0} ) AND
                                       ( app_hsp_num = {1} )  ", hspPac, hspNum)
              .ToListAsync();
        }

        /// <summary>
        /// Lists the pdg rows for one patient and hsp number, together with their cid code and
        /// name.
        /// </summary>
        public async Task<List<ProblemaDiagnosticoDTO>> ObterProblemasDiagnosticos(int hspPac, short hspNum)
        {
            // The inner join on cid drops any pdg row whose pdg_cid has no matching cid row. The
            // rows come back in whatever order the database returns them.
            return await _context.Set<ProblemaDiagnosticoDTO>()
            .FromSqlRaw(@"
                                 SELECT cid_cod, pdg_dthr_reg, cid_nome, pdg_stat, pdg_tip, pdg_proced, pdg_principal, pdg_diag_periodo
                                   FROM pdg 
                                        INNER JOIN cid ON ( cid_cod = pdg_cid )   
                                   WHERE 	 	 	 
                                       ( pdg_pac = {0} ) AND
                                       ( pdg_hsp = {1} )  ", hspPac, hspNum)
             .ToListAsync();
        }

        /// <summary>
        /// Loads every pin configuration value belonging to an active 'RESFENRETIX' uin, meaning
        /// uin_ativo 'S'. Each row carries pin_gcc_cod and uin_cod, so callers can separate the
        /// settings per gcc.
        /// </summary>
        public async Task<List<ParametroIntegracaoDTO>> BuscarParametrosIntegracao()
        {

            // The SQL has no parameters. A pin row is returned once for each uin row matching both
            // its pin_int_cod and its pin_gcc_cod, and pin rows with no such uin are left out.
            return await _context.Set<ParametroIntegracaoDTO>()
            .FromSqlRaw(@"
                                 SELECT pin_config, pin_valor, pin_int_cod, pin_gcc_cod, uin_cod
							        FROM pin
							        INNER JOIN uin on ( uin.uin_its_cod = pin.pin_int_cod AND uin.uin_gcc_cod = pin.pin_gcc_cod )	
							        where uin_its_cod = 'RESFENRETIX' AND uin_ativo = 'S'")
            .ToListAsync();
        }

        /// <summary>
        /// Returns the TpTemplate text of the TemplatesFenretix row for RESFENRETIX and
        /// SA_NAO_ESTRUTURADA with the given version. It returns null when no row matches.
        /// </summary>
        public async Task<string> BuscarIdTemplate(string versao)
        {
            // The version text is converted to an int before it is compared with TpVersao.
            int? versaoNumero = null;

            // Only a whole-number string parses. For example, "2" becomes 2, while "v2", "2.0" or
            // null leave versaoNumero null.
            if (int.TryParse(versao, out var parsedVersao))
            {
                versaoNumero = parsedVersao;
            }

            // With versaoNumero null, EF Core's default null comparison selects rows whose
            // TpVersao is null, not an empty result. When several rows match, the first one
            // returned wins.
            return await _context.TemplatesFenretix
            .Where(x => x.TpPinIntCod == "RESFENRETIX" &&
                        x.TpPinConfig == "SA_NAO_ESTRUTURADA" &&
                        x.TpVersao == versaoNumero)
            .Select(t => t.TpTemplate)
            .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Lists the psc rows for one patient and hsp number whose psc_stat differs from 'S'. Under
        /// SQL comparison rules, a row whose psc_stat is null is also excluded.
        /// </summary>
        public async Task<List<MedicamentoDTO>> ObterMedicamentos(int hspPac, short hspNum)
        {
            // Each row needs matching mat, bul, cad_catmat, psv, bvi, via_rnds and bun rows, or it
            // is dropped. und_med_rnds is the only optional join and leaves its two columns null
            // when missing. bul_catmat_cod and cad_catmat.cad_catmat_cod are both selected and are
            // equal by the join condition. A mat with several bul rows repeats the psc row.
            return await _context.Set<MedicamentoDTO>()
            .FromSqlRaw(@"
                                 SELECT psc_pac, psc_hsp, psc_num, psc_tip, bul_catmat_cod, 
                                        psv_crm, psv_cpf, psv_nome, psc_med, psc_dhini, psc_dur_trat,
                                        cad_catmat.cad_catmat_cod, 
                                        cad_catmat_princ_atv, 
                                        cad_catmat_formfarm, 
                                        bvi_via_rnds_cod, 
                                        via_rnds_descricao, 
                                        psc_txt, 
                                        und_med_rnds_cod, 
                                        und_med_rnds_nome
                                    FROM psc 
                                        inner join mat ON ( psc_cod = mat_cod)
                                        inner join bul ON ( bul.bul_mat_cod = mat.mat_cod  )
                                        inner join cad_catmat ON ( cad_catmat.cad_catmat_cod = bul.bul_catmat_cod )
                                        inner join psv ON ( psc_med = psv_cod)
                                        inner join bvi ON ( bvi_cod = psc_via)
                                        inner join via_rnds  ON ( bvi_via_rnds_cod = via_rnds_cod)	 
                                        inner join bun on (bun_cod = bul_unid)
		                                left join und_med_rnds on (bun_und_med_rnds_cod = und_med_rnds_cod)
                                    WHERE
                                       ( psc_pac = {0} ) AND
                                       ( psc_hsp = {1} ) AND
                                       ( psc_stat <> 'S' ) ", hspPac, hspNum)
            .ToListAsync();
        }


        /// <summary>
        /// Returns dpd description, type and status rows linked to the pdg rows of one patient and
        /// hsp number.
        /// </summary>
        public async Task<List<PlanoCuidadoDTO>> ObterPlanoCuidados(int hspPac, short hspNum)
        {
            // dpd is matched on both pdg_num and patient, through an inner join. A pdg row with no
            // dpd rows therefore contributes nothing, and one with several contributes several
            // rows.
            return await _context.Set<PlanoCuidadoDTO>()
            .FromSqlRaw(@"
                                 SELECT dpd_descr, dpd_tipo_cons_res, dpd_conduta_status
                                   FROM pdg 
                                        INNER JOIN dpd ON ( dpd_pdg_num = pdg_num and dpd_pac_reg = pdg_pac )   
                                   WHERE 	 	 	 
                                       ( pdg_pac = {0} ) AND
                                       ( pdg_hsp = {1} )  ", hspPac, hspNum)
            .ToListAsync();
        }

        /// <summary>
        /// Lists the procedures linked to one cth row, identified by all three keys: patient, hsp
        /// number and cth number. Only smk rows whose ctf category is C, R, E or A are kept.
        /// </summary>
        public async Task<List<ProcedimentoDTO>> ObterProcedimentosInternacao(int cthPac, short cthHsp, int cthNum)
        {
            // Walks hsp to osm to smm, then requires matching smk, pre, ctf and rcl rows and the
            // psv from rcl_med. Filtering on all three cth keys narrows the result to items whose
            // smm row points at that exact cth. The selected columns must stay in step with
            // ObterProcedimentosTam, because both map onto ProcedimentoDTO.
            return await _context.Set<ProcedimentoDTO>()
             .FromSqlRaw(@"
                                  SELECT    
		                                 smm_tpcod,
                                         smm_cod,  
                                         smm_pre_ccv,        
		                                 smk_desc_extendida, 
                                         smk_nome, 
                                         pre_cnv_descr, 
                                         rcl_dthr,
                                         rcl_stat,
                                         psv_cpf,                                          
                                         smm_ctle_cnv,
                                         osm_ctle_cnv,
                                         psv_cod
                                     FROM hsp 
                                          INNER JOIN osm ON ( hsp.hsp_num = osm.osm_hsp_num AND hsp.hsp_pac = osm.osm_pac )                                        
                                          INNER JOIN smm ON ( smm.smm_osm_serie = osm_serie AND smm.smm_osm = osm_num )
                                          INNER JOIN smk ON ( smk.smk_tipo = smm_tpcod AND smk.smk_cod = smm.smm_cod )
		                                  INNER JOIN pre ON ( pre.pre_smk_tipo = smm_tpcod AND pre.pre_smk_cod = smm.smm_cod AND pre.pre_tab_cod = smm.smm_tab_cod )
                                          INNER JOIN ctf ON ( ctf_tipo = smk_tipo and ctf_cod = smk_ctf )
                                          INNER JOIN rcl ON ( rcl.rcl_osm_serie = smm_osm_serie AND rcl_osm = smm_osm AND rcl_smm = smm_num )
                                          INNER JOIN cth  ON ( smm.smm_pac_reg = cth.cth_pac_reg and 
					                                                               smm.smm_hsp_num = cth.cth_hsp_num and 
					                                                               smm.smm_cth_num = cth.cth_num  ) 
                                          INNER JOIN psv ON ( rcl.rcl_med = psv.psv_cod ) 
                                     WHERE 	 	 
                                         ( ctf_categ in ('C', 'R', 'E', 'A') ) AND
                                         ( cth_pac_reg = {0} ) AND
                                         ( cth_hsp_num = {1} ) AND
                                         ( cth_num = {2} )", cthPac, cthHsp, cthNum)
             .ToListAsync();
        }

        /// <summary>
        /// Returns every esm row for one psv code with its esm_default flag and esp_cbo_tiss_3. The
        /// caller can then choose the default entry or look at the others.
        /// </summary>
        public async Task<List<EspecialidadeDTO>> ObterEspecialidadesMedicas(int psvCod)
        {
            // The inner join drops esm rows whose esp code has no esp row. An empty list means the
            // psv has no esm rows that reach esp.
            return await _context.Set<EspecialidadeDTO>()
             .FromSqlRaw(@"
                                 SELECT esm.esm_default, esp_cbo_tiss_3
                                   FROM esm 
                                        INNER JOIN esp ON ( esm.esm_esp = esp.esp_cod )
                                   WHERE 	 	 	 
                                       ( esm.esm_med = {0} ) ", psvCod)
             .ToListAsync();
        }

        /// <summary>
        /// Returns the same procedure columns as ObterProcedimentosInternacao, keyed only by
        /// patient and hsp number. It has no cth join and no ctf category filter.
        /// </summary>
        public async Task<List<ProcedimentoDTO>> ObterProcedimentosTam(int hspPac, short hspNum)
        {
            // Because ctf and cth are not joined here, procedures of every category and every cth
            // of the hsp are included. The join chain and the column list otherwise match
            // ObterProcedimentosInternacao, so a change to one should be checked against the
            // other.
            return await _context.Set<ProcedimentoDTO>()
             .FromSqlRaw(@"
                                     SELECT    
                                         smm_tpcod,
                                         smm_cod,  
                                         smm_pre_ccv,        
		                                 smk_desc_extendida, 
                                         smk_nome, 
                                         pre_cnv_descr, 
                                         rcl_dthr,
                                         rcl_stat,
                                         psv_cpf,                                          
                                         smm_ctle_cnv,
                                         osm_ctle_cnv,
                                         psv_cod     
                                     FROM hsp 
                                          INNER JOIN osm ON ( hsp.hsp_num = osm.osm_hsp_num AND hsp.hsp_pac = osm.osm_pac )                                        
                                          INNER JOIN smm ON ( smm.smm_osm_serie = osm_serie AND smm.smm_osm = osm_num )
                                          INNER JOIN smk ON ( smk.smk_tipo = smm_tpcod AND smk.smk_cod = smm.smm_cod )
		                                  INNER JOIN pre ON ( pre.pre_smk_tipo = smm_tpcod AND pre.pre_smk_cod = smm.smm_cod AND pre.pre_tab_cod = smm.smm_tab_cod )
                                          INNER JOIN rcl ON ( rcl.rcl_osm_serie = smm_osm_serie AND rcl_osm = smm_osm AND rcl_smm = smm_num ) 
                                          INNER JOIN psv ON ( rcl.rcl_med = psv.psv_cod )
                                     WHERE 	 	 	 
                                         ( hsp_pac = {0} ) AND
                                         ( hsp_num = {1} ) ", hspPac, hspNum)
             .ToListAsync();
        }
    }
}
