namespace QuareTix.MeteoSyn
{
    using System;

    /// <summary>
    /// Represents a record of a database version applied to this database
    /// </summary>
    public class DbVersion
    {
        /// <summary>
        /// Gets or sets the date this change was applied to the database
        /// </summary>
        public virtual DateTime DateApplied { get; set; }

        /// <summary>
        /// Gets or sets the description assigned to this version
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Gets or sets the unique ID used to identify this database entry
        /// </summary>
        public virtual Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the version number of this database edition
        /// </summary>
        public virtual string Version { get; set; }
    }
}
