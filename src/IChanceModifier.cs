/// <summary>
/// Anything that supplies a float chance modifier through GetModifier.
/// </summary>
public interface IChanceModifier
{
    float GetModifier();
}
