// Stand-in for the Windows Phone build's markup step: for each .xaml with an x:Class it emits the
// partial class's field per x:Name and InitializeComponent(), which calls Application.LoadComponent.
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlGenerator
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var xamlFiles = context.AdditionalTextsProvider
                .Where(file => file.Path.EndsWith(".xaml"))
                .Combine(context.AnalyzerConfigOptionsProvider)
                .Combine(context.CompilationProvider);
            context.RegisterSourceOutput(xamlFiles, (output, input) =>
            {
                AdditionalText file = input.Left.Left;
                input.Left.Right.GlobalOptions.TryGetValue("build_property.projectdir", out string projectDir);
                Compilation compilation = input.Right;
                XElement root = XElement.Parse(file.GetText().ToString());
                XAttribute xClass = root.Attribute(XName.Get("Class", XamlNamespaces.Xaml));
                if (xClass == null)
                {
                    return;
                }
                string path = file.Path.Substring(projectDir?.Length ?? 0).TrimStart('/', '\\').Replace('\\', '/');
                int dot = xClass.Value.LastIndexOf('.');
                var fields = new StringBuilder();
                var lookups = new StringBuilder();
                foreach (XElement element in root.Descendants())
                {
                    // Only x:Name is read in this stub; the phone's markup compiler also generates
                    // fields for elements named with the plain Name attribute.
                    XAttribute name = element.Attribute(XName.Get("Name", XamlNamespaces.Xaml));
                    if (name == null)
                    {
                        continue;
                    }
                    string type = XamlNamespaces.ClrNamespaces(element.Name.NamespaceName)
                        .Select(ns => compilation.GetTypeByMetadataName(ns + "." + element.Name.LocalName))
                        .First(symbol => symbol != null).ToDisplayString();
                    fields.AppendLine($"        internal {type} {name.Value};");
                    lookups.AppendLine($"            this.{name.Value} = (({type})(this.FindName(\"{name.Value}\")));");
                }
                output.AddSource(Path.GetFileName(file.Path) + ".g.cs", $@"// generated from {path}
namespace {xClass.Value.Substring(0, dot)}
{{
    public partial class {xClass.Value.Substring(dot + 1)}
    {{
{fields}
        private bool _contentLoaded;

        public void InitializeComponent()
        {{
            if (_contentLoaded)
            {{
                return;
            }}
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri(""/{compilation.AssemblyName};component/{path}"", System.UriKind.Relative));
{lookups}        }}
    }}
}}
");
            });
        }
    }
}
