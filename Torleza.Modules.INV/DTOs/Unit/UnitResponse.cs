/*
 * Returns the matching unit read models as Units.
 */
using Microsoft.AspNetCore.Mvc;
using Torleza.Modules.INV.DataModels.Unit;

namespace Torleza.Modules.INV.DTOs.Unit
{
    public class UnitResponse
    {
        public List<DataModelsGetUnit> Units { get; set; }
    }
}
