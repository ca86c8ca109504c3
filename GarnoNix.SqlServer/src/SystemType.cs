/*
 * Describes a data type belonging to one database, with its category, length, precision, scale,
 * collation and nullability; the owning database is set once, in the constructor.
 */
using System;

namespace GarnoNix.SqlServer
{
    public sealed class SystemType
    {
        internal int Id { get; set; }

        public Guid InstanceId { get; internal set; }
        public Database Database { get; private set; }
        public SystemTypeCategory Category { get; internal set; }
        public string Name { get; internal set; }
        public int MaxLength { get; internal set; }
        public int Precision { get; internal set; }
        public int Scale { get; internal set; }
        public string CollationName { get; internal set; }
        public bool IsNullable { get; internal set; }

        /// <summary>
        /// Only this assembly can create instances; each gets a new InstanceId, separate from the
        /// internal Id.
        /// </summary>
        internal SystemType(Database container)
        {
            Database = container;
            InstanceId = Guid.NewGuid();
        }
    }
}
