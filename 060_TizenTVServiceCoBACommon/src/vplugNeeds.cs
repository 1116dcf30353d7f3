// Friend assemblies of the view-plugin parts (branch vplug): 018 and 068/069 use 060's internal JsonMap.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tizen.TV.Service.ViewPlugin")]
[assembly: InternalsVisibleTo("Tizen.TV.Service.ViewPlugin.Common")]
[assembly: InternalsVisibleTo("Tizen.TV.Service.ViewPlugin.Page")]
