/// <summary>
/// Hit points of anything a HealthSystem guards.
/// </summary>
public interface IHealth
{
    float MaxHealth { get; set; }
    float CurrentHealth { get; set; }
    void RestoreFullHealth();
    void DecreaseHealth(float a_amount);
    bool IsZero();
}
