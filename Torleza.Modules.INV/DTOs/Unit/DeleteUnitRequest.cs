/*
 * Wraps the delete payload for a unit under Unit.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Unit;
using Torleza.Modules.INV.DTOs;

namespace Torleza.Modules.INV.DTOs.Unit
{
    public class DeleteUnitRequest
    {
        public DataModelsDeleteUnit Unit { get; set; }
    }
}
