/*
 * Entity Framework Core context that exposes one DbSet per table or query result shape and sets up
 * their keys and table names in OnModelCreating. The result-only DTOs are declared keyless, so
 * they can be read from queries but are never tracked or saved. The remaining entities get
 * explicit tables and primary keys, several of them composite, which EF uses to identify and track
 * rows. Options arrive through the primary constructor, so the provider and connection are chosen
 * by whoever registers the context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using worker_resultado.Interface;
using worker_sa.DTOs;
using worker_sa.Entity;
using worker_sa.Entity.worker_sa.Entity;

namespace worker_sa.Context
{
    /// <summary>
    /// Representa um DBContext do sumário de alta
    /// </summary>
    public class SumarioDeAltaDb(DbContextOptions<SumarioDeAltaDb> options) : DbContext(options)
    {
        public DbSet<Cnt> Cnts { get; set; }
        public DbSet<HspDTO> Hsps { get; set; }
        public DbSet<CfgDTO> Cfgs { get; set; }
        public DbSet<IniDTO> Inis { get; set; }
        public DbSet<EmpresaDTO> Empresas { get; set; }
        public DbSet<ParametroIntegracaoDTO> Pins { get; set; }
        public DbSet<TemplateFenretixDTO> TemplatesFenretix { get; set; }
        public DbSet<SumarioDeAltaDTO> SumariosDeAlta { get; set; }
        public DbSet<ProcedimentoDTO> Procedimentos { get; set; }
        public DbSet<AlergiaDTO> Alergias { get; set; }
        public DbSet<ProblemaDiagnosticoDTO> Problemas { get; set; }
        public DbSet<PlanoCuidadoDTO> PlanoCuidados { get; set; }
        public DbSet<MedicamentoDTO> Medicamentos { get; set; }
        public DbSet<EspecialidadeDTO> Especialidades { get; set; }
        public DbSet<LogResFenretixDTO> ResFenretixs { get; set; }
        public DbSet<Nwa> Nwas { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // These nine DTOs have no primary key. EF Core can materialize them from queries such
            // as raw SQL, but it will not track changes to them or allow inserts and updates.
            modelBuilder.Entity<SumarioDeAltaDTO>().HasNoKey();
            modelBuilder.Entity<ProcedimentoDTO>().HasNoKey();
            modelBuilder.Entity<AlergiaDTO>().HasNoKey();
            modelBuilder.Entity<ProblemaDiagnosticoDTO>().HasNoKey();
            modelBuilder.Entity<PlanoCuidadoDTO>().HasNoKey();
            modelBuilder.Entity<ParametroIntegracaoDTO>().HasNoKey();
            modelBuilder.Entity<EmpresaDTO>().HasNoKey();
            modelBuilder.Entity<MedicamentoDTO>().HasNoKey();
            modelBuilder.Entity<EspecialidadeDTO>().HasNoKey();

            modelBuilder.Entity<HspDTO>(entity =>
            {
                entity.ToTable("hsp");
                // Composite key: a row is identified by the patient and number together, so two
                // rows that share HspPac but differ in HspNum are distinct entities.
                entity.HasKey(e => new { e.HspPac, e.HspNum });
                entity.Property(e => e.HspPac).HasColumnName("hsp_pac");
                entity.Property(e => e.HspNum).HasColumnName("hsp_num");
            });

            modelBuilder.Entity<CfgDTO>(entity =>
            {
                entity.ToTable("cfg");
                // The key is declared through an anonymous type with a single member, which EF
                // treats the same as a simple key on CfgEmp.
                entity.HasKey(e => new { e.CfgEmp });
            });

            modelBuilder.Entity<LogResFenretixDTO>(entity =>
            {
                entity.ToTable("res_fenretix");
                entity.HasKey(e => new { e.RspPac, e.RspNum });
            });

            modelBuilder.Entity<Nwa>(entity =>
            {
                entity.ToTable("nwa");
                entity.HasKey(e => e.NwaId);
                entity.Property(e => e.NwaId).HasColumnName("NWA_ID");
                entity.Property(e => e.NwaDescricao).HasColumnName("NWA_DESCRICAO");
                entity.Property(e => e.NwaXml).HasColumnName("NWA_XML");
            });

            // There is no ToTable call here, so Cnt maps to EF's default table name. Its identity
            // is the Tipo and Serie pair.
            modelBuilder.Entity<Cnt>().HasKey(c => new { c.Tipo, c.Serie });

            modelBuilder.Entity<TemplateFenretixDTO>(entity =>
            {
                entity.ToTable("template_fenretix");
                // All three columns form the key, so each version of a template for the same
                // integration code and configuration is a separate row.
                entity.HasKey(e => new
                {
                    e.TpPinIntCod,
                    e.TpPinConfig,
                    e.TpVersao
                });
            });

            modelBuilder.Entity<IniDTO>(entity =>
            {
                entity.ToTable("ini");
                entity.HasKey(k => new
                {
                    k.IniIngCod,
                    k.IniCod
                });
            });
        }
    }
}
