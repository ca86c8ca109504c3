namespace GarnoNix.Scribe.Business
{
    internal sealed class FilterPreferences
    {
        private bool _showTablesPage = true;
        private bool _showViewsPage = true;
        private bool _showStoredProceduresPage = true;
        private bool _showFunctionsPage = true;
        private bool _showIndexesPage = true;
        private bool _showDataTypesPage = true;
        private bool _showSchemasPage = true;
        private bool _showColumnsPage = true;
        private bool _showDefaultValuesPage = true;
        private bool _showParametersPage = true;
        private bool _showTriggersPage = true;
        /// <summary>
        /// This is the instance read by every static Show* property. Its eleven flags all start as
        /// true, so every page counts as shown until another instance is saved.
        /// </summary>
        private static FilterPreferences _filterPreferences = new FilterPreferences();


        /// <summary>
        /// Private, so instances come only from CreateFilterPreferences or the static field
        /// initializer.
        /// </summary>
        private FilterPreferences() { }

        /// <summary>
        /// Each call returns a new independent instance with every flag true. It does not carry
        /// over the current shared settings; Copy does that.
        /// </summary>
        internal static FilterPreferences CreateFilterPreferences()
        {
            return new FilterPreferences();
        }

        /// <summary>
        /// Returns the shared instance itself, not a copy, so Set* calls on the result change what
        /// the static Show* properties report at once.
        /// </summary>
        internal static FilterPreferences GetFilterPreferences()
        {
            return _filterPreferences;
        }

        /// <summary>
        /// Stores the given reference without copying it, so later Set* calls on that same object
        /// keep changing the shared settings. After a null is passed, every static Show* read
        /// throws NullReferenceException.
        /// </summary>
        internal static void SaveFilterPreferences(FilterPreferences filterPreferences)
        {
            _filterPreferences = filterPreferences;
        }

        internal static bool ShowTablesPage
        {
            // Read while HTML pages are built, to choose between a link to a table page and plain
            // text.
            get { return _filterPreferences._showTablesPage; }
        }

        internal static bool ShowViewsPage
        {
            get { return _filterPreferences._showViewsPage; }
        }

        internal static bool ShowStoredProceduresPage
        {
            get { return _filterPreferences._showStoredProceduresPage; }
        }

        internal static bool ShowFunctionsPage
        {
            get { return _filterPreferences._showFunctionsPage; }
        }

        internal static bool ShowIndexesPage
        {
            get { return _filterPreferences._showIndexesPage; }
        }

        internal static bool ShowDataTypesPage
        {
            get { return _filterPreferences._showDataTypesPage; }
        }

        internal static bool ShowSchemasPage
        {
            get { return _filterPreferences._showSchemasPage; }
        }

        internal static bool ShowColumnsPage
        {
            get { return _filterPreferences._showColumnsPage; }
        }

        internal static bool ShowDefaultValuesPage
        {
            get { return _filterPreferences._showDefaultValuesPage; }
        }

        internal static bool ShowParametersPage
        {
            get { return _filterPreferences._showParametersPage; }
        }

        internal static bool ShowTriggersPage
        {
            get { return _filterPreferences._showTriggersPage; }
        }

        /// <summary>
        /// Copies from this instance onto the argument. The argument is overwritten and this
        /// instance is left unchanged. All eleven flags are listed, so a new flag needs its own
        /// line here as well.
        /// </summary>
        internal void Copy(FilterPreferences copy)
        {
            copy._showTablesPage = _showTablesPage;
            copy._showViewsPage = _showViewsPage;
            copy._showStoredProceduresPage = _showStoredProceduresPage;
            copy._showFunctionsPage = _showFunctionsPage;
            copy._showIndexesPage = _showIndexesPage;
            copy._showDataTypesPage = _showDataTypesPage;
            copy._showSchemasPage = _showSchemasPage;
            copy._showColumnsPage = _showColumnsPage;
            copy._showDefaultValuesPage = _showDefaultValuesPage;
            copy._showParametersPage = _showParametersPage;
            copy._showTriggersPage = _showTriggersPage;
        }

        internal bool GetShowTablesPage
        {
            get { return _showTablesPage; }
        }
        
        internal bool SetShowTablesPage
        {
            set { _showTablesPage = value; }
        }

        internal bool GetShowViewsPage
        {
            get { return _showViewsPage; }
        }
        
        internal bool SetShowViewsPage
        {
            set { _showViewsPage = value; }
        }

        internal bool GetShowStoredProceduresPage
        {
            get { return _showStoredProceduresPage; }
        }
        
        internal bool SetShowStoredProceduresPage
        {
            set { _showStoredProceduresPage = value; }
        }

        internal bool GetShowFunctionsPage
        {
            get { return _showFunctionsPage; }
        }
        
        internal bool SetShowFunctionsPage
        {
            set { _showFunctionsPage = value; }
        }

        internal bool GetShowIndexesPage
        {
            get { return _showIndexesPage; }
        }
        
        internal bool SetShowIndexesPage
        {
            set { _showIndexesPage = value; }
        }

        internal bool GetShowDataTypesPage
        {
            get { return _showDataTypesPage; }
        }
        
        internal bool SetShowDataTypesPage
        {
            set { _showDataTypesPage = value; }
        }

        internal bool GetShowSchemasPage
        {
            get { return _showSchemasPage; }
        }
        
        internal bool SetShowSchemasPage
        {
            set { _showSchemasPage = value; }
        }

        internal bool GetShowColumnsPage
        {
            get { return _showColumnsPage; }
        }
        
        internal bool SetShowColumnsPage
        {
            set { _showColumnsPage = value; }
        }

        internal bool GetShowDefaultValuesPage
        {
            get { return _showDefaultValuesPage; }
        }
        
        internal bool SetShowDefaultValuesPage
        {
            set { _showDefaultValuesPage = value; }
        }
        
        internal bool GetShowParametersPage
        {
            get { return _showParametersPage; }
        }

        internal bool SetShowParametersPage
        {
            set { _showParametersPage = value; }
        }
        
        internal bool GetShowTriggersPage
        {
            get { return _showTriggersPage; }
        }

        internal bool SetShowTriggersPage
        {
            set { _showTriggersPage = value; }
        }
    }
}
