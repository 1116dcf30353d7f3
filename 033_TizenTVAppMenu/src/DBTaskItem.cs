/*
 * Bundles a database task type with SQL statements and menu nodes.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    internal class DBTaskItem
    {
        public DBTaskType Type { get; set; }
        public List<string> SqlList;
        public List<MenuDataNode> NodeList;
    }
}
