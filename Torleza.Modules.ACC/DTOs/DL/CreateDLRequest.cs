/*
 * Wraps the DL data sent to create one DL record.
 */
using Torleza.Modules.ACC.DataModels.DL;

namespace Torleza.Modules.ACC.DTOs.DL
{
    public class CreateDLRequest
    {
        public DataModelsCreateDL DL { get; set; }
    }
}
