/*
 * Exposes the entry list and a code list as bindable properties. On a remove click it reads the
 * row's article ID and code from the labels in the button's parent grid, finds the matching entry
 * and drops it from both lists.
 */
using System;
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class MengeneingabeView : ContentView
{
    public static readonly BindableProperty ALListeProperty = BindableProperty.Create(
       propertyName: nameof(ALListe),
       returnType: typeof(ObservableCollection<AktionDetails>),
       declaringType: typeof(MengeneingabeView),
       defaultValue: null,
       defaultBindingMode: BindingMode.OneWay,
       validateValue: null,
       propertyChanged: null
       );
    public ObservableCollection<AktionDetails> ALListe
    {
        get => (ObservableCollection<AktionDetails>)GetValue(ALListeProperty);
        set => SetValue(ALListeProperty, value);
    }

    public List<string> CodeListe
    {
        get => (List<string>)GetValue(CodeListeProperty);
        set => SetValue(CodeListeProperty, value);
    }

    /// <summary>
    /// A BindableProperty default is one object created at registration, so every view that never
    /// sets CodeListe shares this list.
    /// </summary>
    public static readonly BindableProperty CodeListeProperty = BindableProperty.Create(
       propertyName: nameof(CodeListe),
       returnType: typeof(List<string>),
       declaringType: typeof(MengeneingabeView),
       defaultValue: new List<string>(),
       defaultBindingMode: BindingMode.OneWay,
       validateValue: null,
       propertyChanged: null
       );

    public MengeneingabeView()
    {
        InitializeComponent();
    }

    private void ButtonEntfernen_Clicked(object sender, EventArgs e)
    {
      // Relies on the row layout: the grid's first child holds the article ID and its second child
      // holds the code.
      Grid Container = ((sender as Button).Parent) as Grid;
      Label LabelArtikelID = Container.Children[0] as Label;
      Label LabelCode = Container.Children[1] as Label;
      string id = LabelArtikelID.Text;
      string code = LabelCode.Text;
      if (ALListe is not null)
      {
        // Entries with a code match by code, and entries with an empty code match by article ID;
        // only the first hit is removed, and its code is then removed from CodeListe as well.
        AktionDetails? eintrag = ALListe.FirstOrDefault(x => x.Code.Length > 0 ? x.Code == code : x.ArtikelID == id);
        
        if (eintrag is not null)
        {
           _=ALListe.Remove(eintrag);
          if (CodeListe is not null)
          {
            _= CodeListe.Remove(eintrag.Code);
          }
        }
      }
    }
}
