/*
 * Returned sale-type record: non-nullable id, string Number and Title.
 */
namespace Torleza.Modules.SLS.DataModels.SaleType
{
    public class DataModelsGetSaleType
    {
        public int SaleTypeId { get; set; }
        public string? Number { get; set; }
        public string? Title { get; set; }
    }
}
