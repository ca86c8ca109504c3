/*
 * Describes a function inside a schema: its DDL text, kind, parameters, code lines and extended
 * properties. This assembly fills the three lists through the Add methods. The Clear methods can
 * empty the parameters and code lines, but the extended properties have no Clear, so they only
 * grow.
 */
using System.Collections.Generic;

namespace GarnoNix.SqlServer
{
    public sealed class Function : DatabaseObject
    {
        List<Parameter> _parameters = new List<Parameter>();
        List<string> _codeLines = new List<string>();
        List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();


        public string DDL { get; internal set; }
        public FunctionType FunctionType { get; internal set; }
        public DatabaseObjectType ObjectType { get; internal set; }
        public IEnumerable<Parameter> Parameters { get { for (int i = 0; i < _parameters.Count; i++) yield return _parameters[i]; } }
        public IEnumerable<string> CodeLines { get { for (int i = 0; i < _codeLines.Count; i++) yield return _codeLines[i]; } }
        public IEnumerable<ExtendedProperty> ExtendedProperties { get { for (int i = 0; i < _extendedProperties.Count; i++) yield return _extendedProperties[i]; } }

        /// <summary>
        /// Sets the inherited Schema and gives each instance a fresh InstanceId, separate from the
        /// internal Id.
        /// </summary>
        internal Function(Schema container)
        {
            Schema = container;
            InstanceId = System.Guid.NewGuid();
        }

        /// <summary>
        /// Tokenizes the current DDL on every call through TSql.GetDDLTokens; nothing is cached, so
        /// changing DDL changes the tokens returned.
        /// </summary>
        public List<string> GetDdlTokens()
        {
            return TSql.GetDDLTokens(DDL);
        }

        internal void AddParameter(Parameter parameter)
        {
            _parameters.Add(parameter);
        }

        internal void ClearParameters()
        {
            _parameters.Clear();
        }

        internal void AddCodeLine(string codeLine)
        {
            _codeLines.Add(codeLine);
        }

        internal void ClearCodeLines()
        {
            _codeLines.Clear();
        }

        internal void AddExtendedProperty(ExtendedProperty extendedProperty)
        {
            _extendedProperties.Add(extendedProperty);
        }
    }
}
