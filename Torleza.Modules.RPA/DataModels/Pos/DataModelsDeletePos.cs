/*
 * Argument of DeletePosAsync, holding only a nullable PosId.
 */
namespace Torleza.Modules.RPA.DataModels.Pos
{
    public class DataModelsDeletePos
    {
        public int? PosId { get; set; }
    }
}
