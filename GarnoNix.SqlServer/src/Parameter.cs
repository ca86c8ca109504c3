/*
 * Describes one parameter of either a StoredProcedure or a Function, with its name, system or user
 * type, length, precision, scale, order, output and cursor flags and default value.
 */
namespace GarnoNix.SqlServer {
    using System;    public sealed class Parameter
    {
        public Guid InstanceId { get; private set; }
        public StoredProcedure StoredProcedure { get; private set; }
        public Function Function { get; private set; }

        internal Int32 Id { get; set; }
        public String Name { get; internal set; }
        public SystemType SystemType { get; internal set; }
        public UserType UserType { get; internal set; }
        public String Description { get; internal set; }
        public Int32 Length { get; internal set; }
        public Int32 Precision { get; internal set; }
        public Int32 Scale { get; internal set; }
        public Int32 Order { get; internal set; }
        public Boolean IsOutput { get; internal set; }
        public Boolean IsCursorReference { get; internal set; }
        public String DefaultValue { get; internal set; }

        /// <summary>
        /// Sets only StoredProcedure and leaves Function null; the other constructor does the
        /// reverse, so exactly one owner is non-null. Description starts as an empty string rather
        /// than null.
        /// </summary>
        internal Parameter(StoredProcedure container)
        {
            InstanceId = Guid.NewGuid();
            this.StoredProcedure = container;
            this.Description = "";
        }

        internal Parameter(Function container)
        {
            InstanceId = Guid.NewGuid();
            this.Function = container;
            this.Description = "";
        }
    }
}
