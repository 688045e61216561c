/*
 * Wraps the DL data, an id or a code, that selects the row to delete.
 */
using Torleza.Modules.ACC.DataModels.DL;

namespace Torleza.Modules.ACC.DTOs.DL
{
    public class DeleteDLRequest
    {
        public DataModelsDeleteDL DL { get; set; }
    }
}
