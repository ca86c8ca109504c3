/*
 * Holds one foreign key of a Table: its name, state flags, referential action texts, column
 * entries and extended properties. The owning Table is fixed by the constructor. The internal
 * ClearColumns, AddColumns and AddExtendedProperty methods fill the private lists, and outside
 * code only reads them through the Columns and ExtendedProperties sequences.
 */
namespace GarnoNix.SqlServer {
    using System;
    using System.Collections.Generic;    public sealed class ForeignKey
    {
        public Guid InstanceId { get; private set; }
        public Table Table { get; internal set; }
        public String Name { get; internal set; }
        public Boolean IsDisabled { get; internal set; }
        public Boolean IsNotTrusted { get; internal set; }
        public Boolean IsSystemNamed { get; internal set; }
        public String DeleteReferentialActionDescription { get; internal set; }
        public String UpdateReferentialActionDescription { get; internal set; }
        /// <summary>
        /// Iterates lazily by index, so each step reads the list as it is at that moment. It uses
        /// no List enumerator, so changing the list during iteration raises no exception, and
        /// callers cannot cast the result back to the list to modify it.
        /// </summary>
        public IEnumerable<ForeignKeyColumns> Columns 
        { 
            get 
            { 
                for (int i = 0; i < this._foreignKeyColumns.Count; i++) 
                    yield return this._foreignKeyColumns[i]; 
            }
        }
        public IEnumerable<ExtendedProperty> ExtendedProperties 
        { 
            get 
            { 
                for (int i = 0; i < this._extendedProperties.Count; i++) 
                    yield return this._extendedProperties[i]; 
            }
        }

        private List<ForeignKeyColumns> _foreignKeyColumns = new List<ForeignKeyColumns>();
        private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

        internal Int32 Id { get; set; }

        internal ForeignKey(Table container)
        {
            this.Table = container;
            // InstanceId is a new Guid for each object and is separate from the internal Id.
            InstanceId = Guid.NewGuid();

        }

        internal void ClearColumns()
        {
            this._foreignKeyColumns.Clear();
        }

        internal void AddColumns(ForeignKeyColumns item)
        {
            this._foreignKeyColumns.Add(item);
        }

        internal void AddExtendedProperty(ExtendedProperty extendedProperty)
        {
            this._extendedProperties.Add(extendedProperty);
        }
    }
}
