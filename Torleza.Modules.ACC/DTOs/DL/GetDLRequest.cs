/*
 * Carries the DL filters, sort column, direction and paging for GetDLAsync. The DefaultValue
 * attributes set nothing at run time, so IsActive starts null and Take starts at 0.
 */
using System.ComponentModel;

namespace Torleza.Modules.ACC.DTOs.DL
{

    public class GetDLRequest
    {
        [DefaultValue(0)]
        public int? DLId { get; set; }

        [DefaultValue("")]
        public string? Code { get; set; }

        [DefaultValue("")]
        public string? Title { get; set; }

        [DefaultValue(0)]
        public int? Type { get; set; }

        /// <summary>
        /// Left null, no IsActive filter is applied; true or false filters on that value.
        /// </summary>
        [DefaultValue(true)]
        public bool? IsActive { get; set; }

        [DefaultValue("")]
        public string? Search { get; set; }

        public string? SortBy { get; set; }

        [DefaultValue(10)]
        public long Take { get; set; }

        public long Skip { get; set; } = 0;

        public bool SortDesc { get; set; } = true;

    }
}
