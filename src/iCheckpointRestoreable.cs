/// <summary>
/// An object that CheckpointManager stores at a checkpoint and restores on death.
/// </summary>
public interface iCheckpointRestoreable
{
    void StoreState();
    void RestoreState();
}
