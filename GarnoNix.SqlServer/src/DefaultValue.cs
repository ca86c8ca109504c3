/*
 * Describes a default value tied to one column, holding its name, formula text and dates, plus an
 * extended-property list that only grows through AddExtendedProperty.
 */
using System.Collections.Generic;
using System;

namespace GarnoNix.SqlServer
{
    public sealed class DefaultValue
    {
        internal int Id { get; set; }

        List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

        public Guid InstanceId { get; private set; }
        public Column Column { get; private set; }
        public DateTime CreateDate { get; internal set; }
        public DateTime ModifyDate { get; internal set; }
        public string Name { get; internal set; }
        public string Formula { get; internal set; }
        /// <summary>
        /// Yields items by index, rereading Count on each step, so callers never get the list
        /// itself, and properties added during enumeration are still returned without an exception.
        /// </summary>
        public IEnumerable<ExtendedProperty> ExtendedProperties { get { for (int i = 0; i < _extendedProperties.Count; i++) yield return _extendedProperties[i]; } }

        internal DefaultValue(Column container)
        {
            InstanceId = System.Guid.NewGuid();
            Column = container;
        }

        internal void AddExtendedProperty(ExtendedProperty extendedProperty)
        {
            _extendedProperties.Add(extendedProperty);
        }
    }
}
