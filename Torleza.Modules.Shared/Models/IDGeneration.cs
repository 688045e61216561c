/*
 * Mirrors the columns of FMK.IDGeneration: a table name and its last issued id.
 */
namespace Torleza.Modules.Shared.Models
{
    public class IDGeneration
    {
        public string TableName { get; set; }
        public int LastId { get; set; }
    }
}
