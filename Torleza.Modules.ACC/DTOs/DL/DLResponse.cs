/*
 * Wraps the list of DL rows that a DL query returns.
 */
using Torleza.Modules.ACC.DataModels.DL;

namespace Torleza.Modules.ACC.DTOs.DL
{
    public class DLResponse
    {
        public List<DataModelsGetDL> DLs { get; set; }
    }
}
