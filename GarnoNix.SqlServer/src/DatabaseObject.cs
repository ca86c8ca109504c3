/*
 * Abstract base holding the name, schema, dates, description and type shared by database objects;
 * its setters are internal, so only this assembly fills them in.
 */
using System;

namespace GarnoNix.SqlServer
{
    public abstract class DatabaseObject
    {
        internal int Id { get; set; }

        public Guid InstanceId { get; internal set; }
        public Schema Schema { get; internal set; }
        public string Name { get; internal set; }
        public DateTime? CreateDate { get; internal set; }
        public DateTime? ModifiedDate { get; internal set; }
        public string Description { get; internal set; }
        public DatabaseObjectType Type { get; internal set; }

        protected DatabaseObject() { }
    }
}
