using System.Collections.ObjectModel;

namespace LANTATO;

public class BerechtigungBinding : BindableObject
{
    public bool Änderbar { get; set; }
    public bool Sonderfall { get; set; }
    public bool Historie { get; set; }
}

public class UraniumNodeModel : BindableObject
{
    public ObservableCollection<UraniumNode> Nodes { get; set; }
}

public class Hintergrundbild : BindableObject
{
    public ImageSource Bild { get; set; }

    public string Pfad { get; set; } = "";

    /// <summary>
    /// Hides BindableObject.PropertyChanged, so subscribers reached through this type get this
    /// event, not the one that bindings raise.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    public void LadeBild()
    {
    }
}
