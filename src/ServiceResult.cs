/// <summary>
/// A successful service answer with no data.
/// </summary>
public class ServiceResult
{
}
