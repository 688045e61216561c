/*
 * Adds no members and carries exactly the properties of DataModelsCreateCash.
 */
namespace Torleza.Modules.RPA.DataModels.Cash
{
    public class DataModelsGetCash : DataModelsCreateCash
    {
    }
}
