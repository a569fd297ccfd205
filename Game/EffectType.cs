// BasePassiveEffect.effetType. 0 is an effect without a type (the just-evade buff), so IRONMAN is not 0.
public enum EffectType
{
	IRONMAN = 1,	// a just evade moves the owner behind its target
}
