/*
 * Builds complete HTML pages that describe SQL Server objects. Derived pages add text to private
 * buffers through AddBodyLine, AddCssLine, AddJavaScriptLine and AddDdlCssColors.
 * CreateHtmlDocument then appends the navigation header, the toggle script and the shared styles,
 * and joins head, body and footer into one string. The other helpers escape text, format column
 * and parameter types, add thousands separators and turn SQL tokens into colored HTML lines. The
 * buffers keep their content between builds, so Invalidate must empty them before a page is built
 * again. The tabs in the header depend on DocumentType and FilterPreferences, and the colors come
 * from ColorPreferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using GarnoNix.SqlServer;
using System.Xml.Serialization;

namespace GarnoNix.Scribe.Business.Html
{
    abstract class Document
    {
        #region Instance Variables
        /// <summary>
        /// Cleared to an empty string by Invalidate together with the builders. Derived classes can
        /// read and write it because it is protected.
        /// </summary>
        protected string _html = "";
        #endregion

        #region Instance Methods
        /// <summary>
        /// Page content added through AddBodyLine. It is written after the navigation header and
        /// before the footer.
        /// </summary>
        StringBuilder _body = new StringBuilder();
        /// <summary>
        /// Shared rules added by AddDdlCssColors and LoadCss. They go into the style block before
        /// the page's own rules in _customCss.
        /// </summary>
        StringBuilder _mainCss = new StringBuilder();
        /// <summary>
        /// Page-specific CSS from AddCssLine. It follows _mainCss, so a later rule here can
        /// override an earlier shared rule of the same weight.
        /// </summary>
        StringBuilder _customCss = new StringBuilder();
        /// <summary>
        /// Holds the toggleDiv script that LoadJavaScript writes on each build. It is placed in the
        /// script block ahead of _customJavaScript.
        /// </summary>
        StringBuilder _mainJavaScript = new StringBuilder();
        /// <summary>
        /// Page-specific script lines from AddJavaScriptLine.
        /// </summary>
        StringBuilder _customJavaScript = new StringBuilder();
        /// <summary>
        /// Receives the tab menus from LoadHtmlHeader during CreateHtmlDocument. It becomes the
        /// first content inside the body element.
        /// </summary>
        StringBuilder _header = new StringBuilder();

        /// <summary>
        /// Each concrete page supplies its own display name.
        /// </summary>
        internal abstract string DisplayName
        {
            get;
        }

        internal Document()
        {
            // A new document is not marked for documentation until a caller sets ShouldDocument to
            // true.
            this.ShouldDocument = false;
        }

        internal TreeNode TreeNode
        {
            get;
            set;
        }

        internal bool ShowHeader { get; set; }

        internal LeftNav LeftNav { get; set; }

        /// <summary>
        /// Chooses the header layout. Server gets one tab per database, and any other value gets
        /// the database menus with the matching tab highlighted.
        /// </summary>
        internal DocumentType DocumentType
        {
            get;
            set;
        }

        internal string URL
        {
            get;
            set;
        }

        /// <summary>
        /// Each concrete page supplies its own markup here.
        /// </summary>
        internal abstract string GetHtml();

        /// <summary>
        /// Static, so every document shares one value. It is put directly before "minus.jpg" and
        /// "plus.jpg" in the toggle script, so a value of "C:\out\" gives "C:\out\minus.jpg".
        /// </summary>
        internal static string RootFolderPath { get; set; }

        /// <summary>
        /// Used by the Server header to list databases. The footer reads its LoadedOn value when
        /// RootDatabase is null.
        /// </summary>
        internal Server RootServer { get; set; }

        /// <summary>
        /// Must be set for every DocumentType other than Server, because the header builds each tab
        /// link from its Name.
        /// </summary>
        internal Database RootDatabase { get; set; }

        internal bool ShouldDocument { get; set; }

        /// <summary>
        /// Gives every builder a new empty instance and clears _html. Without this step, a second
        /// call to CreateHtmlDocument would append a second copy of the header, script and styles
        /// after the first.
        /// </summary>
        internal void Invalidate()
        {
            _body = new StringBuilder();
            _mainCss = new StringBuilder();
            _customCss = new StringBuilder();
            _mainJavaScript = new StringBuilder();
            _customJavaScript = new StringBuilder();
            _header = new StringBuilder();
            _html = "";
        }

        protected void AddBodyLine(string bodyLine)
        {
            // Passes zero as the tab count, so the line is added without indentation.
            AddBodyLine(bodyLine, 0);
        }

        protected void AddBodyLine(string bodyLine, int numOfTabs)
        {
            // Adds one tab character per level of indentation before the text, so 2 gives "\t\t"
            // and then the line. A count of zero or less adds no tabs.
            for (int i = 0; i < numOfTabs; i++)
            {
                _body.Append("\t");
            }
            // Each line ends with CRLF, so every call adds exactly one line to the body.
            _body.Append(bodyLine + EOL);
        }

        protected void AddCssLine(string cssLine)
        {
            // Passes zero as the tab count, so the CSS line is added without indentation.
            AddCssLine(cssLine, 0);
        }

        protected void AddCssLine(string cssLine, int numOfTabs)
        {
            // Indents with tab characters, as AddBodyLine does, but writes to _customCss instead
            // of the body.
            for (int i = 0; i < numOfTabs; i++)
            {
                _customCss.Append("\t");
            }
            _customCss.Append(cssLine + EOL);
        }

        /// <summary>
        /// Passes zero as the tab count, so the script line is added without indentation.
        /// </summary>
        protected void AddJavaScriptLine(string javaScriptLine)
        {
            AddJavaScriptLine(javaScriptLine, 0);
        }

        protected void AddJavaScriptLine(string javaScriptLine, int numOfTabs)
        {
            // Indents with tab characters and writes to _customJavaScript, which goes into the
            // script block after the shared toggleDiv function.
            for (int i = 0; i < numOfTabs; i++)
            {
                _customJavaScript.Append("\t");
            }
            _customJavaScript.Append(javaScriptLine + EOL);
        }

        protected string CreateHtmlDocument()
        {
            // These three calls fill the header, script and shared CSS buffers, so they have to
            // run before those buffers are read below. Because the calls append, the buffers need
            // to be emptied by Invalidate before any rebuild.
            LoadHtmlHeader();
            LoadJavaScript();
            LoadCss();

            StringBuilder html = new StringBuilder();

            html.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">");
            html.Append("<html>" + EOL);
            html.Append("<head>" + EOL);
            html.Append("<meta http-equiv=\"Content-type\" content=\"text/html;charset=UTF-8\"> " + EOL);
            // The title element is written empty, so pages get no title from this method.
            html.Append("<title>" + EOL);
            html.Append("</title>" + EOL);

            html.Append("<script type=\"text/javascript\" language=\"JavaScript\">" + EOL);
            // Shared script comes first and page script second, so page code can call toggleDiv.
            html.Append(_mainJavaScript.ToString() + EOL);
            html.Append(_customJavaScript.ToString() + EOL);
            html.Append("</script>" + EOL);

            // The CSS is wrapped in HTML comment markers inside the style element. Shared rules
            // are written first and page rules after them.
            html.Append("<style TYPE=\"text/css\">" + EOL + "<!--" + EOL);
            html.Append(_mainCss.ToString());
            html.Append(_customCss.ToString());
            html.Append("-->" + EOL + "</style>" + EOL);

            html.Append("</head>" + EOL);

            html.Append("<body>" + EOL);
            // Order inside the body: navigation menus, then the page content, then the footer with
            // the load time.
            html.Append(_header.ToString());
            html.Append(_body.ToString());
            html.Append(GetHtmlFooter());
            html.Append("</body>" + EOL);

            html.Append("</html>" + EOL);

            return html.ToString();
        }

        private string EOL
        {
            // CRLF is used as the line ending for all generated markup. ColorizeDDL also splits on
            // this same pair of characters.
            get { return "\r\n"; }
        }

        /// <summary>
        /// Works from the right and moves three digits at a time into result, each group with a
        /// comma in front. For "1234567", the first pass gives ",567" and leaves "1234", the second
        /// gives ",234,567" and leaves "1", and the last step gives "1,234,567".
        /// </summary>
        protected string AddCommasToNumericString(string source)
        {
            string result = "";

            // A string of three characters or fewer skips the loop and comes back unchanged, so
            // "999" stays "999" and "" stays "".
            while (source.Length > 3)
            {
                result = "," + source.Substring(source.Length - 3, 3) + result;
                source = source.Substring(0, source.Length - 3);
            }
            result = source + result;

            return result;
        }

        protected string H2(string source)
        {
            // The text is put inside the h2 tags as it is, without escaping.
            return "<h2>" + source + "</h2>";
        }

        /// <summary>
        /// Halves the length only for the Unicode string category, which stores two bytes per
        /// character, so 40 becomes 20. Other types return the length unchanged. Integer division
        /// rounds down, so an odd value such as 41 also gives 20.
        /// </summary>
        protected int ActualMaxLength(int length, SystemType systemType)
        {
            if (systemType.Category == SystemTypeCategory.UnicodeCharacterStrings)
            {
                return length / 2;
            }
            return length;
        }

        protected string ScrubHtml(string source)
        {
            // A null input is returned as null. Any other string is escaped one character at a
            // time.
            if (source != null)
            {
                // The ampersand has to be replaced first. Otherwise the "&" inside "&lt;" and the
                // other entities added below would be escaped again, and "<" would end up as
                // "&amp;lt;".
                source = source.Replace("&", "&amp;");
                source = source.Replace("<", "&lt;");
                source = source.Replace(">", "&gt;");
                source = source.Replace("\"", "&quot;");
                source = source.Replace("'", "&#39;");
                // Each space becomes a non-breaking space followed by a normal space. Runs of
                // spaces keep their width and the browser can still wrap between words. For
                // example, "a  b" becomes "a&nbsp; &nbsp; b".
                source = source.Replace(" ", "&nbsp; ");
            }
            return source;
        }

        /// <summary>
        /// Escapes the same characters as ScrubHtml, also starting with the ampersand, but turns
        /// each space into a bare &amp;nbsp;. The SQL text then keeps its exact column layout and
        /// never wraps inside a line.
        /// </summary>
        protected string ScrubDDL(string source)
        {
            if (source != null)
            {
                source = source.Replace("&", "&amp;");
                source = source.Replace("<", "&lt;");
                source = source.Replace(">", "&gt;");
                source = source.Replace("\"", "&quot;");
                source = source.Replace("'", "&#39;");
                source = source.Replace(" ", "&nbsp;");
            }
            return source;
        }

        /// <summary>
        /// Takes SQL text already split into tokens, where line breaks are separate "\r\n" tokens
        /// and comments and string literals are single tokens. It returns one string of colored,
        /// escaped HTML per source line. Each span class it writes matches a rule added by
        /// AddDdlCssColors.
        /// </summary>
        protected List<string> ColorizeDDL(List<string> tokens)
        {
            // Matching is case-insensitive because each token is lowercased before lookup. The
            // first list that contains the token decides its color: keywords are checked first,
            // then functions, then boolean operators.
            List<string> keywords = new List<string>() { "add", "alter", "as", "asc", "authorization", "backup", "begin", "binary", "bit", "break", "browse", "bulk", "by", "cascade", "case", "catch", "char", "check", "checkpoint", "close", "clustered", "collate", "column", "commit", "compute", "constraint", "contains", "containstable", "continue", "create", "current", "current_date", "current_time", "current_timestamp", "current_user", "cursor", "database", "date", "datetime", "dbcc", "deallocate", "decimal", "declare", "default", "delete", "deny", "desc", "disk", "distinct", "distributed", "drop", "else", "end", "end-exec", "errlvl", "escape", "except", "exec", "execute", "exit", "external", "fetch", "file", "fillfactor", "float", "for", "foreign", "freetext", "freetexttable", "from", "full", "function", "goto", "grant", "group", "having", "holdlock", "identity", "identity_insert", "identitycol", "if", "index", "insert", "int", "intersect", "into", "key", "kill", "lineno", "millisecond", "national", "nchar", "nocheck", "nocount", "nonclustered", "ntext", "nullif", "numeric", "of", "off", "offsets", "on", "open", "opendatasource", "openquery", "openrowset", "openxml", "option", "order", "over", "parameter", "percent", "plan", "precision", "primary", "print", "proc", "procedure", "public", "raiserror", "read", "readtext", "real", "reconfigure", "references", "replication", "restore", "restrict", "return", "returns", "revoke", "rollback", "rowcount", "rowguidcol", "rule", "save", "schema", "select", "session_user", "set", "setuser", "shutdown", "smallint", "statistics", "system_user", "table", "textsize", "then", "timestamp", "to", "top", "tran", "transaction", "trigger", "truncate", "try", "tsequal", "unique", "update", "updatetext", "use", "user", "values", "varying", "view", "waitfor", "when", "where", "while", "with", "writetext" };
            List<string> functions = new List<string>() { "avg", "cast", "coalesce", "convert", "count", "dateadd", "day", "grouping", "lower", "max", "min", "month", "space", "substring", "sum", "upper", "year", "@@connections", "@@cpu_busy", "@@cursor_rows", "@@datefirst", "@@dbts", "@@error", "@@fetch_status", "@@identity", "@@idle", "@@io_busy", "@@langid", "@@language", "@@lock_timeout", "@@max_connections", "@@max_precision", "@@nestlevel", "@@options", "@@pack_received", "@@pack_sent", "@@packet_errors", "@@procid", "@@remserver", "@@rowcount", "@@servername", "@@servicename", "@@spid", "@@textsize", "@@timeticks", "@@total_errors", "@@total_read", "@@total_write", "@@trancount", "@@version" };
            List<string> boolOps = new List<string>() { "all", "and", "any", "between", "cross", "exists", "in", "inner", "is", "join", "left", "like", "not", "null", "or", "outer", "right", "union" };
            List<string> newTokens = new List<string>();

            for (int i = 0; i < tokens.Count; i++)
            {
                // A line comment is one token that runs to the end of its line, so it is wrapped
                // in a single green span.
                if (tokens[i].StartsWith("--"))
                {
                    newTokens.Add("<span class=\"ddlGreen\">" + ScrubDDL(tokens[i]) + "</span>");
                }
                else if (tokens[i].StartsWith("/*"))
                {
                    // A block comment can cover several lines. It is split at each CRLF into a
                    // separate green span, and the break is added as its own "\r\n" token, so each
                    // line's span opens and closes on that line.
                    string temp = tokens[i];
                    string subTokenStream = "";

                    for (int j = 0; j < temp.Length; j++)
                    {
                        if (temp.Substring(j, 2) == "\r\n")
                        {
                            newTokens.Add("<span class=\"ddlGreen\">" + ScrubDDL(subTokenStream) + "</span>");
                            newTokens.Add("\r\n");
                            // Moves past the '\n' of the pair so the loop does not read it as a
                            // normal character.
                            j++;
                            subTokenStream = "";
                        }
                        else if (j == temp.Length - 2)
                        {
                            newTokens.Add("<span class=\"ddlGreen\">" + ScrubDDL(subTokenStream + temp.Substring(j, 2)) + "</span>");
                            j++;
                        }
                        else
                        {
                            subTokenStream = subTokenStream + temp.Substring(j, 1);
                        }
                    }
                }
                else if (tokens[i].StartsWith("'"))
                {
                    // String literals are split per line the same way as block comments, but in
                    // red. A closing quote right after a line break is the last character alone.
                    string temp = tokens[i];
                    string subTokenStream = "";

                    for (int j = 0; j < temp.Length; j++)
                    {
                        if (j < temp.Length - 1 && temp.Substring(j, 2) == "\r\n")
                        {
                            newTokens.Add("<span class=\"ddlRed\">" + ScrubDDL(subTokenStream) + "</span>");
                            newTokens.Add("\r\n");
                            j++;
                            subTokenStream = "";
                        }
                        else if (j >= temp.Length - 2)
                        {
                            // When two or fewer characters remain, they are added to the pending
                            // text and sent out as the final red span. Substring(j) takes
                            // everything from j to the end, so a lone closing quote after a line
                            // break is also handled.
                            newTokens.Add("<span class=\"ddlRed\">" + ScrubDDL(subTokenStream + temp.Substring(j)) + "</span>");
                            j++;
                        }
                        else
                        {
                            subTokenStream = subTokenStream + temp.Substring(j, 1);
                        }
                    }
                }
                else if (keywords.Contains(tokens[i].ToLower()))
                {
                    newTokens.Add("<span class=\"ddlBlue\">" + ScrubDDL(tokens[i]) + "</span>");
                }
                else if (functions.Contains(tokens[i].ToLower()))
                {
                    newTokens.Add("<span class=\"ddlFucia\">" + ScrubDDL(tokens[i]) + "</span>");
                }
                else if (boolOps.Contains(tokens[i].ToLower()))
                {
                    newTokens.Add("<span class=\"ddlGray\">" + ScrubDDL(tokens[i]) + "</span>");
                }
                else
                {
                    // Any token that matches none of the lists is escaped and kept without a span.
                    // This covers identifiers, punctuation, spaces and the line-break tokens.
                    newTokens.Add(ScrubDDL(tokens[i]));
                }
            }

            // Joins the colored tokens into lines. Each run of tokens up to the next token ending
            // in CRLF becomes one string, and the break token itself is left out because the for
            // loop's increment skips it. For example, ["a", "&nbsp;", "b", "\r\n", "c"] becomes
            // ["a&nbsp;b", "c"].
            List<string> linedTokens = new List<string>();
            for (int i = 0; i < newTokens.Count; i++)
            {
                string lineTemp = "";
                // Two break tokens in a row give an empty line string. A trailing break token adds
                // no extra empty line, and a last line without a break is still added when the
                // tokens run out.
                while (i < newTokens.Count && !newTokens[i].EndsWith("\r\n"))
                {
                    lineTemp = lineTemp + newTokens[i];
                    i++;
                }
                linedTokens.Add(lineTemp);
            }

            return linedTokens;
        }

        /// <summary>
        /// Formats a parameter's type for display. A system type shows as "varchar(20)",
        /// "nvarchar(max)" for the length -1 of a (max) type, or "decimal(10,2)". A user type
        /// shows its own name followed by the base type in parentheses, as in
        /// "name (varchar(20))".
        /// </summary>
        protected string DisplayParameter(Parameter parameter)
        {
            string dataType = "";
            if (parameter.UserType == null)
            {
                dataType = parameter.SystemType.Name;
                if (parameter.SystemType.Category == SystemTypeCategory.CharacterStrings)
                {
                    // A length of -1 is shown as "max". Any other length is shown as it is, so
                    // varchar with length 20 gives "varchar(20)".
                    dataType = dataType + "(" + (parameter.Length == -1 ? "max" : parameter.Length.ToString()) + ")";
                }
                else if (parameter.SystemType.Category == SystemTypeCategory.UnicodeCharacterStrings)
                {
                    // The Unicode category divides the stored length by two, so nvarchar with
                    // length 40 gives "nvarchar(20)", the same result as ActualMaxLength.
                    dataType = dataType + "(" + (parameter.Length == -1 ? "max" : (parameter.Length / 2).ToString()) + ")";
                }
                else if (parameter.SystemType.Category == SystemTypeCategory.ExactNumerics && (parameter.SystemType.Name == "numeric" || parameter.SystemType.Name == "decimal"))
                {
                    // Precision and scale are added only for types named numeric or decimal. Other
                    // exact numerics such as int get just the type name.
                    dataType = dataType + "(" + parameter.Precision.ToString() + "," + parameter.Scale.ToString() + ")";
                }
            }
            else
            {
                dataType = parameter.UserType.Name;
                if (parameter.UserType.SystemType.Category == SystemTypeCategory.CharacterStrings)
                {
                    // The base type is shown with its length inside the user type's parentheses,
                    // so a user type over varchar(20) gives "name (varchar(20))".
                    dataType = dataType + " (" + parameter.UserType.SystemType.Name + "(" + (parameter.Length == -1 ? "max" : parameter.Length.ToString()) + "))";
                }
                else if (parameter.UserType.SystemType.Category == SystemTypeCategory.UnicodeCharacterStrings)
                {
                    dataType = dataType + " (" + parameter.UserType.SystemType.Name + "(" + (parameter.Length == -1 ? "max" : (parameter.Length / 2).ToString()) + "))";
                }
                else if (parameter.SystemType.Category == SystemTypeCategory.ExactNumerics && (parameter.SystemType.Name == "numeric" || parameter.SystemType.Name == "decimal"))
                {
                    dataType = dataType + " (" + parameter.UserType.SystemType.Name + "(" + parameter.Precision.ToString() + "," + parameter.Scale.ToString() + "))";
                }
                else
                {
                    // Any other base type is shown by name only, so a user type over int gives
                    // "name (int)".
                    dataType = dataType + " (" + parameter.UserType.SystemType.Name + ")";
                }
            }
            return dataType;
        }

        /// <summary>
        /// Works like DisplayParameter but takes the length from MaxLength. A system nvarchar
        /// column with MaxLength 100 gives "nvarchar(50)", a system column with -1 gives "(max)",
        /// and a system decimal column with precision 10 and scale 2 gives "decimal(10,2)".
        /// </summary>
        protected string DisplayColumn(Column column)
        {
            string dataType = "";
            if (column.UserType == null)
            {
                dataType = column.SystemType.Name;
                if (column.SystemType.Category == SystemTypeCategory.CharacterStrings)
                {
                    dataType = dataType + "(" + (column.MaxLength == -1 ? "max" : column.MaxLength.ToString()) + ")";
                }
                else if (column.SystemType.Category == SystemTypeCategory.UnicodeCharacterStrings)
                {
                    dataType = dataType + "(" + (column.MaxLength == -1 ? "max" : (column.MaxLength / 2).ToString()) + ")";
                }
                else if (column.SystemType.Category == SystemTypeCategory.ExactNumerics && (column.SystemType.Name == "numeric" || column.SystemType.Name == "decimal"))
                {
                    dataType = dataType + "(" + column.Precision.ToString() + "," + column.Scale.ToString() + ")";
                }
            }
            else
            {
                // A user-defined type shows its own name first and then the base type in
                // parentheses, with the length rules used for system types.
                dataType = column.UserType.Name;
                if (column.UserType.SystemType.Category == SystemTypeCategory.CharacterStrings)
                {
                    dataType = dataType + " (" + column.UserType.SystemType.Name + "(" + (column.MaxLength == -1 ? "max" : column.MaxLength.ToString()) + "))";
                }
                else if (column.UserType.SystemType.Category == SystemTypeCategory.UnicodeCharacterStrings)
                {
                    dataType = dataType + " (" + column.UserType.SystemType.Name + "(" + (column.MaxLength == -1 ? "max" : (column.MaxLength / 2).ToString()) + "))";
                }
                else if (column.SystemType.Category == SystemTypeCategory.ExactNumerics && (column.SystemType.Name == "numeric" || column.SystemType.Name == "decimal"))
                {
                    dataType = dataType + " (" + column.UserType.SystemType.Name + "(" + column.Precision.ToString() + "," + column.Scale.ToString() + "))";
                }
                else
                {
                    // A base type outside the string and decimal cases is shown by name only, such
                    // as "name (int)".
                    dataType = dataType + " (" + column.UserType.SystemType.Name + ")";
                }
            }
            return dataType;
        }

        /// <summary>
        /// Adds the color classes used by ColorizeDDL spans, limited to elements inside the element
        /// with id ddl. It writes to _mainCss, so it has to be called before CreateHtmlDocument,
        /// and its rules then come before the general rules from LoadCss.
        /// </summary>
        protected void AddDdlCssColors()
        {
            _mainCss.Append("      #ddl *.sqlCode td {background-color:white; color:black; font-family:courier; border-style:none; }" + EOL);
            _mainCss.Append("      #ddl *.ddlRed {color: #FF0000; font-family:courier; }" + EOL);
            _mainCss.Append("      #ddl *.ddlFucia {color: #FF00FF; font-family:courier; }" + EOL);
            _mainCss.Append("      #ddl *.ddlBlue {color: #0000FF; font-family:courier; }" + EOL);
            _mainCss.Append("      #ddl *.ddlGreen {color: #008000; font-family:courier; }" + EOL);
            _mainCss.Append("      #ddl *.ddlGray {color: #808080; font-family:courier; }" + EOL);
            _mainCss.Append(EOL);
        }
        #endregion Instance Methods

        #region Private Methods
        private void LoadHtmlHeader()
        {
            string tabName = "";

            if (this.DocumentType == DocumentType.Server)
            {
                // Only databases whose information has been loaded get a tab, and they are sorted
                // by name. Databases that were never loaded have no page to link to.
                IOrderedEnumerable<Database> databases = RootServer.Databases.Where(database => database.IsInformationLoaded).OrderBy(database => database.Name);
                _header.Append("<div id=\"topMenu\">" + EOL);
                // When no database is loaded, the topMenu div is written with no list inside it.
                if (databases.Count() != 0)
                {
                    _header.Append("<ul>" + EOL);
                    foreach (Database database in databases)
                    {
                        // The link address uses WebUtility.HtmlEncode on the name. The visible
                        // text uses ScrubHtml, which also turns spaces into non-breaking spaces.
                        tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(database.Name) + ".html\">" + ScrubHtml(database.Name) + "</a>";
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                    _header.Append("</ul>" + EOL);
                }
                _header.Append("</div>" + EOL);

                _header.Append("<div class=\"headerLine\">&nbsp;</div>" + EOL);
            }
            else
            {
                // Every non-server page gets three menu rows, each followed by a headerLine bar.
                // The first row has Home and the database tab, the second the main object lists,
                // and the third the detail lists.
                _header.Append("<div id=\"topMenu\">" + EOL);
                _header.Append("<ul>" + EOL);

                _header.Append("<li><a href=\"http://index.html\">Home</a></li>" + EOL);

                tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".html\">" + ScrubHtml(RootDatabase.Name) + "</a>";
                // The database tab is marked selected only on the Database page itself. The id
                // selectedMenuItem is the name LoadCss gives the highlighted color.
                if (this.DocumentType == DocumentType.Database)
                {
                    _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                }
                else
                {
                    _header.Append("<li>" + tabName + "</li>" + EOL);
                }

                _header.Append("</ul>" + EOL);
                _header.Append("</div>" + EOL);

                _header.Append("<div class=\"headerLine\">&nbsp;</div>" + EOL);

                _header.Append("<div id=\"topMenu2\">" + EOL);
                _header.Append("<ul>" + EOL);
                tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".schemas.html\">Schemas</a>";
                // Schemas has no FilterPreferences check, so this row always has at least one tab.
                if (this.DocumentType == DocumentType.Schemas)
                {
                    _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                }
                else
                {
                    _header.Append("<li>" + tabName + "</li>" + EOL);
                }

                if (FilterPreferences.ShowTablesPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".tables.html\">Tables</a>";
                    // Both the list page and a single table page highlight the Tables tab. The
                    // Views, Stored Procedures, Functions, Triggers and Indexes tabs below follow
                    // the same rule.
                    if (this.DocumentType == DocumentType.Tables | this.DocumentType == DocumentType.Table)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowViewsPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".views.html\">Views</a>";
                    if (this.DocumentType == DocumentType.Views | this.DocumentType == DocumentType.View)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowStoredProceduresPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".storedprocedures.html\">Stored Procedures</a>";
                    if (this.DocumentType == DocumentType.StoredProcedures | this.DocumentType == DocumentType.StoredProcedure)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowFunctionsPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".functions.html\">Functions</a>";
                    if (this.DocumentType == DocumentType.Functions | this.DocumentType == DocumentType.Function)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                _header.Append("</ul>" + EOL);
                _header.Append("</div>" + EOL);

                _header.Append("<div class=\"headerLine\">&nbsp;</div>" + EOL);

                _header.Append("<div id=\"topMenu3\">" + EOL);
                _header.Append("<ul>" + EOL);
                // The opening and closing ul tags of this row are written even when every check
                // below is false, which leaves an empty list.
                if (FilterPreferences.ShowTriggersPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".triggers.html\">Triggers</a>";
                    if (this.DocumentType == DocumentType.Triggers | this.DocumentType == DocumentType.Trigger)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowIndexesPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".indexes.html\">Indexes</a>";
                    if (this.DocumentType == DocumentType.Indexes | this.DocumentType == DocumentType.Index)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowDefaultValuesPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".defaultvalues.html\">Default Values</a>";
                    // Default Values, Columns, Parameters and Data Types have no single-item page
                    // type, so each is highlighted only on its own list page.
                    if (this.DocumentType == DocumentType.DefaultValues)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowColumnsPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".columns.html\">Columns</a>";
                    if (this.DocumentType == DocumentType.Columns)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowParametersPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".parameters.html\">Parameters</a>";
                    if (this.DocumentType == DocumentType.Parameters)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                if (FilterPreferences.ShowDataTypesPage)
                {
                    tabName = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + ".datatypes.html\">Data Types</a>";
                    if (this.DocumentType == DocumentType.DataTypes)
                    {
                        _header.Append("<li id=\"selectedMenuItem\">" + tabName + "</li>" + EOL);
                    }
                    else
                    {
                        _header.Append("<li>" + tabName + "</li>" + EOL);
                    }
                }

                _header.Append("</ul>" + EOL);
                _header.Append("</div>" + EOL);

                _header.Append("<div class=\"headerLine\">&nbsp;</div>" + EOL);
            }
        }

        /// <summary>
        /// Writes the shared layout and color rules. The ColorPreferences values are put after a
        /// "#", so they are expected as bare hex digits. The ids and classes here match what
        /// LoadHtmlHeader and GetHtmlFooter write: topMenu rows, headerLine, selectedMenuItem and
        /// footerDiv. It also styles mainBody and evenRow for page content.
        /// </summary>
        private void LoadCss()
        {
            _mainCss.Append("      * { font-family:sans-serif; color: #" + ColorPreferences.DefaultHexString + ";}" + EOL);
            _mainCss.Append("      #topNav { font-size: 14px; }" + EOL);
            _mainCss.Append("      #title { font-size: 26px; }" + EOL);
            _mainCss.Append(EOL);
            _mainCss.Append("      #topMenu, #topMenu2, #topMenu3 { width: 100%; background-color: white}" + EOL);
            _mainCss.Append("      #topMenu ul, #topMenu2 ul, #topMenu3 ul { list-style:none; margin: 0px; padding: 0px;}" + EOL);
            _mainCss.Append("      #topMenu li, #topMenu2 li, #topMenu3 li { float:left; margin: 10px; background-color: #" + ColorPreferences.DefaultHexString + ";}" + EOL);
            _mainCss.Append("      #topMenu a, #topMenu2 a, #topMenu3 a { color:white; padding-left: 6px; padding-right: 6px; font-weight:bold;}" + EOL);
            _mainCss.Append("      .headerLine { clear:both; width: 100%; background-color: #" + ColorPreferences.DefaultHexString + "; font-size:5px; margin-left:0px;}" + EOL);
            _mainCss.Append("      #topMenu ul:hover, #topMenu2 ul:hover, #topMenu3 ul:hover, " + EOL);
            _mainCss.Append("      #topMenu a:hover, #topMenu2 a:hover, #topMenu3 a:hover { background-color: #" + ColorPreferences.HighlightedHexString + "; }" + EOL);
            // The tab whose li has id selectedMenuItem gets the highlight color on its link, the
            // same color used on hover.
            _mainCss.Append("      #selectedMenuItem a { background-color: #" + ColorPreferences.HighlightedHexString + "; }" + EOL);
            _mainCss.Append(EOL);
            _mainCss.Append("      #mainBody { clear: both; padding-top: 10px; padding-left: 0px; padding-bottom: 10px; word-wrap: break-word;}" + EOL);
            _mainCss.Append("      #mainBody table { color: #" + ColorPreferences.DefaultHexString + "; border-collapse: collapse; border-style: solid; border-width: 1px; border-color: black; width: 100%}" + EOL);
            _mainCss.Append("      #mainBody th {color: white; background-color: #" + ColorPreferences.DefaultHexString + "; text-align: left;}" + EOL);
            _mainCss.Append("      #mainBody td, th { border-style: solid; border-width: 1px; border-color: black; padding-left:5px; padding-right:5px;}" + EOL);
            // Table rows with the evenRow class get their own background color, so pages can shade
            // every other row.
            _mainCss.Append("      #mainBody *.evenRow { background-color:#" + ColorPreferences.EvenRowHexString + ";}" + EOL);
            _mainCss.Append(EOL);
            _mainCss.Append("      #footerDiv { font-size: 14px;}" + EOL);
            _mainCss.Append("      #footerDiv { text-align: center; padding-top: 10px;}" + EOL);
            _mainCss.Append("      #footerDiv a:link, a:visited, a:active {text-decoration: none; color: #" + ColorPreferences.DefaultHexString + "; font-weight: bold; }" + EOL);
            _mainCss.Append("      #footerDiv a:hover {text-decoration: underline; color: #" + ColorPreferences.DefaultHexString + "; font-weight: bold;}" + EOL);
            _mainCss.Append(EOL);
        }

        private void LoadJavaScript()
        {
            // toggleDiv switches the element whose id is divId between hidden and shown. It also
            // swaps the image whose id is "img_" + divId between minus.jpg when shown and plus.jpg
            // when hidden. Both paths start with RootFolderPath, so that value has to be set
            // before the build.
            _mainJavaScript.Append("function toggleDiv(divId){" + EOL);
            _mainJavaScript.Append("    var imgLoc = \"img_\" + divId;" + EOL);
            _mainJavaScript.Append("    image = document.getElementById(imgLoc);" + EOL);
            _mainJavaScript.Append("    var imgLoc = \"img_\" + divId;" + EOL);
            _mainJavaScript.Append("    if(document.getElementById(divId).style.display == 'none'){" + EOL);
            _mainJavaScript.Append("        document.getElementById(divId).style.display = 'block';" + EOL);
            _mainJavaScript.Append("        image.src = '" + RootFolderPath + "minus.jpg';" + EOL);
            _mainJavaScript.Append("    }else{" + EOL);
            _mainJavaScript.Append("        document.getElementById(divId).style.display = 'none';" + EOL);
            _mainJavaScript.Append("        image.src = '" + RootFolderPath + "plus.jpg';" + EOL);
            _mainJavaScript.Append("    }" + EOL);
            _mainJavaScript.Append("}" + EOL);
        }

        private string GetHtmlFooter()
        {
            StringBuilder html = new StringBuilder();
            html.Append("<div id=\"footerDiv\">");
            // The load time comes from RootDatabase when one is set, and from RootServer
            // otherwise, so at least one of them has to be set.
            if (RootDatabase != null)
            {
                html.Append("Loaded on : " + RootDatabase.LoadedOn.ToString() + "<br><br>\r\n");
            }
            else
            {
                html.Append("Loaded on : " + RootServer.LoadedOn.ToString() + "<br><br>\r\n");
            }
            html.Append("<a href=\"http://www.examplesoftware.example\">");
            html.Append("Powered by Scribe &copy; 2009 Example Software</a>");
            html.Append("</div>");
            return html.ToString();
        }
        #endregion Private Methods
    }
}
