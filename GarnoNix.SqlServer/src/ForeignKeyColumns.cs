/*
 * Pairs a parent column with the reference column it maps to; both are fixed once constructed.
 */
namespace GarnoNix.SqlServer
{
    public sealed class ForeignKeyColumns
    {
        public Column ParentColumn { get; private set; }
        public Column ReferenceColumn { get; private set; }

        internal ForeignKeyColumns(Column parentColumn, Column referenceColumn)
        {
            ParentColumn = parentColumn;
            ReferenceColumn = referenceColumn;
        }
    }
}
