-- Stand-in do banco de dados do hospital (SMART): dados de exemplo, datados a partir de now() para cair no período de busca.
-- 1001 internação com alta, 1002 internação parcial (sem alta), 1003 tratamento HD,
-- 1004 internação de paciente sem CPF, 1005 internação de médico cuja especialidade não tem CBO.

INSERT INTO cfg VALUES ('01', '12345678000199', 'N');
INSERT INTO ini VALUES ('SMART', 'RSP_PERIOD', '3'), ('SMART', 'RSP_PERDMA', 'D'), ('SMART', 'RSP_INTER', '1');

INSERT INTO emp VALUES ('01', '1234567');
INSERT INTO str VALUES ('HOSP', 'HOSP', '01'), ('CLI', 'HOSP', '01');
INSERT INTO loc VALUES ('L01', 'CLI');
INSERT INTO gcc VALUES ('999', 'CLI');

INSERT INTO esp VALUES ('CLM', '225125'), ('ADM', NULL);
INSERT INTO psv VALUES (10, '11122233344', 12345, 'Ana Souza'), (20, '55566677788', 54321, 'Bruno Lima');
INSERT INTO esm VALUES (10, 'CLM', 'S'), (20, 'ADM', 'S');

-- Integração RESFENRETIX ativa para a uin 1 (gcc 999) e seus parâmetros
INSERT INTO cnv VALUES ('C01', 'S');
INSERT INTO cnv_parm VALUES ('C01', 'INTEGRACAO_RES', '1');
INSERT INTO uin VALUES (1, 'RESFENRETIX', '999', 'S');
INSERT INTO pin VALUES
    ('RESFENRETIX', '999', 'OID', '2.16.840.1.113883.3.999'),
    ('RESFENRETIX', '999', 'SA_NAO_ESTRUTURADA', '1'),
    ('RESFENRETIX', '999', 'URL_BARRAMENTO', 'http://127.0.0.1:5080/template'),
    ('RESFENRETIX', '999', 'AUTENTICACAO', 'S'),
    ('RESFENRETIX', '999', 'URL_AUTENTICACAO', 'http://127.0.0.1:5080/auth'),
    ('RESFENRETIX', '999', 'USUARIO', 'smart'),
    ('RESFENRETIX', '999', 'SENHA', 'smart');
INSERT INTO template_fenretix VALUES ('RESFENRETIX', 'SA_NAO_ESTRUTURADA', 1, '5f0c2a7e9b3d4c1a8e6f7b2d9c0a1e34');

INSERT INTO pac VALUES (1001, '12345678909'), (1002, '98765432100'), (1003, '11144477735'), (1004, NULL), (1005, '52998224725');
INSERT INTO hsp_proced VALUES ('AMB', '09');
INSERT INTO hsp (hsp_pac, hsp_num, hsp_loc, hsp_str_cod, hsp_cnv, hsp_trat_int, hsp_modalidade, hsp_tpa, hsp_stat, hsp_mod_ass,
                 hsp_tipo, hsp_procedencia_alta, hsp_hsp_p_cod, hsp_mde, hsp_mda, hsp_dthre, hsp_dthra, hsp_rel_alta_evolucao) VALUES
    (1001, 1, 'L01', 'CLI', 'C01', 'I', NULL, 'M', 'A', 'D', 'U', 'E', NULL, 10, 10, now() - interval '5 days', now() - interval '1 day', 'Paciente evoluiu bem.' || chr(10) || 'Alta com orientações.'),
    (1002, 1, 'L01', 'CLI', 'C01', 'I', NULL, NULL, 'E', NULL, 'E', 'R', NULL, 10, NULL, now() - interval '2 days', now() - interval '1 day', 'Internação em curso.'),
    (1003, 1, 'L01', 'CLI', 'C01', 'T', 'HD', NULL, 'E', NULL, 'E', NULL, 'AMB', 10, NULL, now() - interval '1 day', now() - interval '1 day', 'Sessão de hemodiálise sem intercorrências.'),
    (1004, 1, 'L01', 'CLI', 'C01', 'I', NULL, 'T', 'A', NULL, 'E', 'F', NULL, 10, 10, now() - interval '4 days', now() - interval '1 day', 'Transferido.'),
    (1005, 1, 'L01', 'CLI', 'C01', 'I', NULL, 'M', 'A', NULL, 'E', 'E', NULL, 20, 20, now() - interval '3 days', now() - interval '1 day', 'Alta clínica.');
INSERT INTO cth VALUES
    (1001, 1, 1, 'C01', 'L', now() - interval '1 day'),
    (1002, 1, 1, 'C01', 'A', now() - interval '12 hours'),
    (1004, 1, 1, 'C01', 'L', now() - interval '1 day'),
    (1005, 1, 1, 'C01', 'L', now() - interval '1 day');

-- Procedimentos: um exame laudado por internação/tratamento
INSERT INTO ctf VALUES ('EX', 'LAB', 'E');
INSERT INTO smk VALUES ('EX', 'HEMO', 'LAB', 'HEMOGRAMA', 'Hemograma completo com plaquetas');
INSERT INTO pre VALUES ('EX', 'HEMO', 'TUSS', NULL);
INSERT INTO osm SELECT 1, p, p, 1, 'GUIA-' || p FROM (VALUES (1001), (1002), (1003)) v(p);
INSERT INTO smm SELECT 1, p, 1, 'EX', 'HEMO', 'TUSS', '40304361', 'AUT-' || p, p, 1, c FROM (VALUES (1001, 1), (1002, 1), (1003, NULL)) v(p, c);
INSERT INTO rcl SELECT 1, p, 1, 10, 'L', now() - interval '1 day' FROM (VALUES (1001), (1002), (1003)) v(p);

-- Alergias: uma a medicamento (com CATMAT) e uma a outra substância
INSERT INTO tpa_rnds VALUES ('MED', 'medication'), ('AMB', 'environment');
INSERT INTO tap VALUES ('MED', 'MED'), ('AMB', 'AMB');
INSERT INTO ale_rnds VALUES ('LATEX', '1003', 'Látex');
INSERT INTO pat VALUES ('DIP');
INSERT INTO bpt VALUES ('DIP', 500);
INSERT INTO app SELECT p, 1, 1, 'MED', NULL, 'DIP', 'A', 'G', 'C', now() - interval '2 days' FROM (VALUES (1001), (1002), (1003)) v(p);
INSERT INTO app SELECT p, 1, 2, 'AMB', 'LATEX', NULL, 'A', 'L', 'S', now() - interval '2 days' FROM (VALUES (1001), (1002), (1003)) v(p);

-- Medicamentos prescritos
INSERT INTO cad_catmat VALUES ('BR0267680', 'Dipirona sódica 500 mg', 'Comprimido');
INSERT INTO und_med_rnds VALUES (1, 'Comprimido');
INSERT INTO bun VALUES ('CP', 1);
INSERT INTO via_rnds VALUES ('026', 'Oral');
INSERT INTO bvi VALUES ('VO', '026');
INSERT INTO mat VALUES ('M500');
INSERT INTO bul VALUES (500, 'M500', 'BR0267680', 'CP');
INSERT INTO psc SELECT p, 1, 1, 'M', 'M500', 10, 'VO', 'A', now() - interval '2 days', 5, '1 comprimido' || chr(10) || 'de 6 em 6 horas' FROM (VALUES (1001), (1002), (1003)) v(p);

-- Problemas/diagnósticos (um principal) e planos de cuidados
INSERT INTO cid VALUES ('J18 ', 'Pneumonia\nao especificada'), ('I10', 'Hipertensão essencial');
INSERT INTO pdg SELECT p, 1, 1, 'J18 ', now() - interval '3 days', 'A', 'D', 'INT', 'S', NULL FROM (VALUES (1001), (1002), (1003)) v(p);
INSERT INTO pdg SELECT p, 2, 1, 'I10', now() - interval '3 days', 'R', 'D', 'PDG', 'N', NULL FROM (VALUES (1001), (1002), (1003)) v(p);
INSERT INTO dpd SELECT p, 1, 1, 'Repouso e hidratação', NULL, 'A' FROM (VALUES (1001), (1002), (1003)) v(p);
