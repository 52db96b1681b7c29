/// <summary>
/// Empty subclass of SerializedData.BaseData with no fields or behaviour of its own.
/// </summary>
public class AirfoilCustomData : SerializedData.BaseData
{

}
