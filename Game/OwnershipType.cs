/// <summary>
/// 所持状態
/// </summary>
public enum OwnershipType
{
    None = 0,
    /// <summary>
    /// SetData shows the "new" badge only for this value.
    /// </summary>
    New = 1,        // 新規
    Ownership = 2,  // 所持済み
}
