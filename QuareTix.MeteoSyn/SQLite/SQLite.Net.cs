using System;

namespace SQLite
{
  [Flags]
  public enum SQLiteOpenFlags
  {
    ReadOnly = 1, // sqlite3.h SQLITE_OPEN_READONLY
    ReadWrite = 2, // sqlite3.h SQLITE_OPEN_READWRITE
    Create = 4, // sqlite3.h SQLITE_OPEN_CREATE
    /// <summary>
    /// NoMutex and FullMutex exclude each other; set only one.
    /// </summary>
    NoMutex = 32768, // sqlite3.h SQLITE_OPEN_NOMUTEX
    FullMutex = 65536, // sqlite3.h SQLITE_OPEN_FULLMUTEX
    SharedCache = 131072, // sqlite3.h SQLITE_OPEN_SHAREDCACHE
    PrivateCache = 262144, // sqlite3.h SQLITE_OPEN_PRIVATECACHE
    ProtectionComplete = 1048576, // sqlite3.h SQLITE_OPEN_FILEPROTECTION_COMPLETE
    ProtectionCompleteUnlessOpen = 2097152, // sqlite3.h SQLITE_OPEN_FILEPROTECTION_COMPLETEUNLESSOPEN
    /// <summary>
    /// Equals ProtectionComplete | ProtectionCompleteUntilFirstUserAuthentication bits (1048576 +
    /// 2097152), so test it with equality, not HasFlag.
    /// </summary>
    ProtectionCompleteUntilFirstUserAuthentication = 3145728, // sqlite3.h SQLITE_OPEN_FILEPROTECTION_COMPLETEUNTILFIRSTUSERAUTHENTICATION
    ProtectionNone = 4194304, // sqlite3.h SQLITE_OPEN_FILEPROTECTION_NONE
  }

  [Flags]
  public enum CreateFlags
  {
    None = 0,
    ImplicitPK = 1, // create a primary key for field called 'Id' (Orm.ImplicitPkName)
    ImplicitIndex = 2, // create an index for fields ending in 'Id' (Orm.ImplicitIndexSuffix)
    /// <summary>
    /// 3 = ImplicitPK (1) | ImplicitIndex (2).
    /// </summary>
    AllImplicit = 3, // do both above
    AutoIncPK = 4 // force PK field to be auto inc
  }

  public enum NotifyTableChangedAction
  {
    Insert,
    Update,
    Delete
  }
}
