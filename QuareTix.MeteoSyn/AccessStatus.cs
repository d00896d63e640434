/// <summary>
/// Lists outcomes of a write-access check: Ok, several specific causes of denial, and Unknown.
/// </summary>
public enum AccessStatus
{
    Ok,
    DirNotWritable,
    FileLocked,
    FileReadOnlyAttribute,
    FileMissingWriteAcl,
    FileDenyRule,
    Unknown
}
