// Stand-in for the package UraniumUI.Material: its XAML namespace.
[assembly: XmlnsDefinition("http://schemas.enisn-projects.io/dotnet/maui/uraniumui/material", "UraniumUI.Material.Controls")]
[assembly: XmlnsDefinition("http://schemas.enisn-projects.io/dotnet/maui/uraniumui/material", "UraniumUI.Material.Resources")]
