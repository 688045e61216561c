/*
 * Holds the numbering settings of one FMK.NumberedEntity row, which GenerateNumberAsync reads to
 * choose between a manual and a sequential number.
 */
namespace Torleza.Modules.Shared.Models
{
    public class NumberedEntitySetting
    {
        public int Method { get; set; }
        public int? StartValue { get; set; }
        public bool ApplyProperty1 { get; set; }
        public bool ApplyProperty2 { get; set; }
    }
}
