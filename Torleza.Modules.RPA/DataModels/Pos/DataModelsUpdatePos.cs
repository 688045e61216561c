/*
 * Adds a nullable PosId to the create fields, and UpdatePosAsync takes it.
 */
namespace Torleza.Modules.RPA.DataModels.Pos
{
    public class DataModelsUpdatePos : DataModelsCreatePos
    {
        public int? PosId { get; set; }
    }
}
