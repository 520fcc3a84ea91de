/// <summary>
/// The listing's real estate agent. UIManager holds two of them.
/// </summary>
public class RealEstateAgent
{
}
