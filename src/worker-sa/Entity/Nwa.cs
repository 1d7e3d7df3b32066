/*
 * Holds an integer id, which EF naming convention takes as the key, plus optional description and
 * XML text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.Entity
{
    public class Nwa
    {
        public int NwaId { get; set; }

        public string? NwaDescricao { get; set; }

        public string? NwaXml { get; set; }

    }
}
