/*
 * Holds an image path and loads the image from it when LadeBild is called, then notifies bindings
 * that Bild changed.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public class Hintergrundbild : BindableObject
{
    public ImageSource Bild { get; set; }

    public string Pfad { get; set; } = "";

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    public void LadeBild()
    {
        // An empty path clears Bild to null instead of trying to load a file.
        Bild = Pfad.Length > 0 ? ImageSource.FromFile(Pfad) : null;
        OnPropertyChanged(nameof(Bild));
    }
}
