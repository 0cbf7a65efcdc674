/// <summary>
/// Marks an ObjectPool so PoolManager can keep pools of any type in one dictionary.
/// </summary>
public interface iObjectPool
{
}
