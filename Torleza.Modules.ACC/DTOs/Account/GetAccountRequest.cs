/*
 * Carries the filters, sort choice and paging for an account query. The DefaultValue attributes
 * are only metadata, so Take starts at 0 until the caller sets it.
 */
using System.ComponentModel;

namespace Torleza.Modules.ACC.DTOs.Account
{

    public class GetAccountRequest
    {
        [DefaultValue(0)]
        public int? AccountId { get; set; }

        [DefaultValue(0)]
        public int? Type { get; set; }

        [DefaultValue("")]
        public string? Code { get; set; }

        [DefaultValue("")]
        public string? Title { get; set; }

        [DefaultValue("")]
        public string? Search { get; set; }

        public string? SortBy { get; set; }

        /// <summary>
        /// Must be set above zero, because GetAccountAsync throws when Take is zero.
        /// </summary>
        [DefaultValue(10)]
        public long Take { get; set; }

        public long Skip { get; set; } = 0;

        public bool SortDesc { get; set; } = true;

    }
}
