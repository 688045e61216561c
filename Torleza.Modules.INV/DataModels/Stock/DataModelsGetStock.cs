/*
 * A stock as read back, with a numeric Code plus the phone, address and account reference that the
 * create model lacks.
 */
namespace Torleza.Modules.INV.DataModels.Stock;

public class DataModelsGetStock
{
    public int StockID { get; set; }

    public int Code { get; set; }

    public string? Title { get; set; }

    public string? Phone { get; set; }

    public string? Address { get; set; }

    public int? AccountSLRef { get; set; }

    public bool IsActive { get; set; }
}
