-- Stand-in do banco de dados do hospital (SMART): só as tabelas e colunas que o worker-sa lê, junta, filtra ou grava.
-- As tabelas são do sistema do hospital; aqui servem para rodar e testar o worker num PostgreSQL local.

CREATE TABLE cfg (cfg_emp varchar(2) PRIMARY KEY, cfg_cgc varchar(14), cfg_ind_homecare varchar(1));
CREATE TABLE ini (ini_ing_cod varchar(20), ini_cod varchar(20), ini_valor varchar(100), PRIMARY KEY (ini_ing_cod, ini_cod));

CREATE TABLE emp (emp_cod varchar(2) PRIMARY KEY, emp_cnes varchar(7));
CREATE TABLE str (str_cod varchar(10) PRIMARY KEY, str_str_cod varchar(10), str_emp_cod varchar(2));
CREATE TABLE loc (loc_cod varchar(10) PRIMARY KEY, loc_str varchar(10));
CREATE TABLE gcc (gcc_cod varchar(10) PRIMARY KEY, gcc_str_cod varchar(10));

CREATE TABLE pac (pac_reg integer PRIMARY KEY, pac_numcpf varchar(11));
CREATE TABLE esp (esp_cod varchar(10) PRIMARY KEY, esp_cbo_tiss_3 varchar(10));
CREATE TABLE psv (psv_cod integer PRIMARY KEY, psv_cpf varchar(11), psv_crm integer, psv_nome varchar(60));
CREATE TABLE esm (esm_med integer, esm_esp varchar(10), esm_default varchar(1), PRIMARY KEY (esm_med, esm_esp));

CREATE TABLE cnv (cnv_cod varchar(10) PRIMARY KEY, cnv_ind_guia_item varchar(1));
CREATE TABLE cnv_parm (cnv_p_cnv_cod varchar(10), cnv_p_id varchar(30), cnv_p_valor varchar(100), PRIMARY KEY (cnv_p_cnv_cod, cnv_p_id));
CREATE TABLE uin (uin_cod integer PRIMARY KEY, uin_its_cod varchar(20), uin_gcc_cod varchar(10), uin_ativo varchar(1));
CREATE TABLE pin (pin_int_cod varchar(20), pin_gcc_cod varchar(10), pin_config varchar(30), pin_valor varchar(200), PRIMARY KEY (pin_int_cod, pin_gcc_cod, pin_config));
CREATE TABLE template_fenretix (tp_pin_int_cod varchar(20), tp_pin_config varchar(30), tp_versao integer, tp_template varchar(100), PRIMARY KEY (tp_pin_int_cod, tp_pin_config, tp_versao));

CREATE TABLE hsp_proced (hsp_p_cod varchar(10) PRIMARY KEY, hsp_p_cod_res varchar(2));
CREATE TABLE hsp (
    hsp_pac integer, hsp_num smallint, hsp_loc varchar(10), hsp_str_cod varchar(10), hsp_cnv varchar(10),
    hsp_trat_int varchar(1), hsp_modalidade varchar(2), hsp_tpa varchar(1), hsp_stat varchar(1), hsp_mod_ass varchar(1),
    hsp_tipo varchar(1), hsp_procedencia_alta varchar(1), hsp_hsp_p_cod varchar(10), hsp_mde integer, hsp_mda integer,
    hsp_dthre timestamp NOT NULL, hsp_dthra timestamp, hsp_rel_alta_evolucao text,
    PRIMARY KEY (hsp_pac, hsp_num));
CREATE TABLE cth (cth_pac_reg integer, cth_hsp_num smallint, cth_num integer, cth_cnv_cod varchar(10), cth_status varchar(1), cth_dthr_fin timestamp,
    PRIMARY KEY (cth_pac_reg, cth_hsp_num, cth_num));

-- Procedimentos
CREATE TABLE ctf (ctf_tipo varchar(2), ctf_cod varchar(10), ctf_categ varchar(1), PRIMARY KEY (ctf_tipo, ctf_cod));
CREATE TABLE smk (smk_tipo varchar(2), smk_cod varchar(10), smk_ctf varchar(10), smk_nome varchar(60), smk_desc_extendida varchar(200), PRIMARY KEY (smk_tipo, smk_cod));
CREATE TABLE pre (pre_smk_tipo varchar(2), pre_smk_cod varchar(10), pre_tab_cod varchar(10), pre_cnv_descr varchar(200), PRIMARY KEY (pre_smk_tipo, pre_smk_cod, pre_tab_cod));
CREATE TABLE osm (osm_serie smallint, osm_num integer, osm_pac integer, osm_hsp_num smallint, osm_ctle_cnv varchar(30), PRIMARY KEY (osm_serie, osm_num));
CREATE TABLE smm (smm_osm_serie smallint, smm_osm integer, smm_num integer, smm_tpcod varchar(2), smm_cod varchar(10), smm_tab_cod varchar(10),
    smm_pre_ccv varchar(20), smm_ctle_cnv varchar(30), smm_pac_reg integer, smm_hsp_num smallint, smm_cth_num integer,
    PRIMARY KEY (smm_osm_serie, smm_osm, smm_num));
CREATE TABLE rcl (rcl_osm_serie smallint, rcl_osm integer, rcl_smm integer, rcl_med integer, rcl_stat varchar(1), rcl_dthr timestamp,
    PRIMARY KEY (rcl_osm_serie, rcl_osm, rcl_smm));

-- Alergias
CREATE TABLE tpa_rnds (tpa_rnds_cod varchar(10) PRIMARY KEY, tpa_rnds_nome_interno varchar(30));
CREATE TABLE tap (tap_cod varchar(10) PRIMARY KEY, tap_tpa_rnds_cod varchar(10));
CREATE TABLE ale_rnds (ale_rnds_cod varchar(10) PRIMARY KEY, ale_rnds_nome_interno varchar(30), ale_rnds_nome_exibicao varchar(100));
CREATE TABLE pat (pat_cod varchar(10) PRIMARY KEY);
CREATE TABLE bpt (bpt_pat_cod varchar(10), bpt_bul_med integer, PRIMARY KEY (bpt_pat_cod, bpt_bul_med));
CREATE TABLE app (app_pac_reg integer, app_hsp_num smallint, app_seq integer, app_tap_cod varchar(10), app_ale_rnds_cod varchar(10), app_pat_cod varchar(10),
    app_status varchar(1), app_gravidade varchar(1), app_confirmacao varchar(1), app_reg_dthr timestamp,
    PRIMARY KEY (app_pac_reg, app_hsp_num, app_seq));

-- Medicamentos
CREATE TABLE cad_catmat (cad_catmat_cod varchar(20) PRIMARY KEY, cad_catmat_princ_atv varchar(200), cad_catmat_formfarm varchar(100));
CREATE TABLE und_med_rnds (und_med_rnds_cod integer PRIMARY KEY, und_med_rnds_nome varchar(60));
CREATE TABLE bun (bun_cod varchar(10) PRIMARY KEY, bun_und_med_rnds_cod integer);
CREATE TABLE via_rnds (via_rnds_cod varchar(10) PRIMARY KEY, via_rnds_descricao varchar(60));
CREATE TABLE bvi (bvi_cod varchar(10) PRIMARY KEY, bvi_via_rnds_cod varchar(10));
CREATE TABLE mat (mat_cod varchar(10) PRIMARY KEY);
CREATE TABLE bul (bul_med integer PRIMARY KEY, bul_mat_cod varchar(10), bul_catmat_cod varchar(20), bul_unid varchar(10));
CREATE TABLE psc (psc_pac integer, psc_hsp smallint, psc_num smallint, psc_tip varchar(1), psc_cod varchar(10), psc_med integer, psc_via varchar(10),
    psc_stat varchar(1), psc_dhini timestamp, psc_dur_trat integer, psc_txt text,
    PRIMARY KEY (psc_pac, psc_hsp, psc_num));

-- Problemas/diagnósticos e planos de cuidados
CREATE TABLE cid (cid_cod varchar(10) PRIMARY KEY, cid_nome varchar(200));
CREATE TABLE pdg (pdg_pac integer, pdg_num integer, pdg_hsp smallint, pdg_cid varchar(10), pdg_dthr_reg timestamp, pdg_stat varchar(1), pdg_tip varchar(1),
    pdg_proced varchar(3), pdg_principal varchar(1), pdg_diag_periodo varchar(2),
    PRIMARY KEY (pdg_pac, pdg_num));
CREATE TABLE dpd (dpd_pac_reg integer, dpd_pdg_num integer, dpd_seq integer, dpd_descr text, dpd_tipo_cons_res varchar(20), dpd_conduta_status varchar(1),
    PRIMARY KEY (dpd_pac_reg, dpd_pdg_num, dpd_seq));

-- Log do envio (gravado pelo worker)
CREATE TABLE "CNT" ("CNT_TIPO" varchar(3), "CNT_SERIE" smallint, "CNT_NUM" integer, PRIMARY KEY ("CNT_TIPO", "CNT_SERIE"));
CREATE TABLE nwa ("NWA_ID" integer PRIMARY KEY, "NWA_DESCRICAO" varchar(200), "NWA_XML" text);
CREATE TABLE res_fenretix (
    rsp_pac integer, rsp_num integer, rsp_hsp smallint, rsp_cth integer, rsp_osm_serie smallint, rsp_osm_num integer,
    rsp_dthr timestamp, rsp_dthr_geracao timestamp, rsp_dthr_envio timestamp, rsp_dthr_reenvio timestamp,
    rsp_status varchar(1), rsp_mensagem text, rsp_usr_login varchar(20), rsp_perfil varchar(1),
    rsp_nwa_id_envio integer, rsp_nwa_id_retorno integer, rsp_ntentativa integer,
    PRIMARY KEY (rsp_pac, rsp_num));
