/*
 * Query parameters for listing units by ID or title, with sorting and paging.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel;

namespace Torleza.Modules.INV.DTOs.Unit
{
    public class GetUnitRequest
    {
        /// <summary>
        /// DefaultValue assigns nothing; an omitted UnitID, Title, Take or Skip is null.
        /// </summary>
        [DefaultValue(0)]
        public int? UnitID { get; set; }
        [DefaultValue("")]
        public string? Title { get; set; }
        public string? SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        [DefaultValue(10)]
        public long? Take { get; set; }
        [DefaultValue(0)]
        public long? Skip { get; set; }
    }
}
