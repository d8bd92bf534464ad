// Tells WPF that the default styles of this assembly's controls (Dialog, DialogContentHost) are in
// Themes/Generic.xaml.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
