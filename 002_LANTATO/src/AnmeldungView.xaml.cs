/*
 * Provides a form for login data whose login name, password entries and flags are exposed as
 * two-way bindable properties, so a parent page can bind them. The constructor takes the shell
 * instance and its database from AppShell.Instance before building the XAML. While the user types
 * the old password, the entry handler compares the CreateMD5 value of the text with AktuellesPW
 * and sets Änderbar. Kontrolle checks the required fields, the password repetition and whether the
 * login name is already in use, and reports every error it finds in one message.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace LANTATO
{
    public partial class AnmeldungView : ContentView
    {
        /// <summary>
        /// BindableProperty <see cref="Alt" />
        /// </summary>
        public static readonly BindableProperty AltProperty =
            BindableProperty.Create(nameof(Alt), typeof(bool), typeof(AnmeldungView), false, BindingMode.TwoWay);

        /// <summary>
        /// Alt adds the old-password entry to the required fields in Kontrolle, but only while
        /// PasswortExistiert is false.
        /// </summary>
        public bool Alt
        {
            get { return (bool)GetValue(AltProperty); }
            set { SetValue(AltProperty, value); }
        }

        /// <summary>
        /// BindableProperty <see cref="Änderbar" />
        /// </summary>
        public static readonly BindableProperty ÄnderbarProperty =
            BindableProperty.Create(nameof(Änderbar), typeof(bool), typeof(AnmeldungView), false, BindingMode.TwoWay);

        /// <summary>
        /// Set by EntryPasswortAlt_TextChanged: true only while the typed old password gives
        /// AktuellesPW through CreateMD5.
        /// </summary>
        public bool Änderbar
        {
            get { return (bool)GetValue(ÄnderbarProperty); }
            set { SetValue(ÄnderbarProperty, value); }
        }

        /// <summary>
        /// BindableProperty <see cref="Anmeldung" />
        /// </summary>
        public static readonly BindableProperty AnmeldungProperty =
            BindableProperty.Create(nameof(Anmeldung), typeof(string), typeof(AnmeldungView), string.Empty, BindingMode.TwoWay);

        public string Anmeldung
        {
            get { return (string)GetValue(AnmeldungProperty); }
            set { SetValue(AnmeldungProperty, value); }
        }

        /// <summary>
        /// BindableProperty <see cref="PW1" />
        /// </summary>
        public static readonly BindableProperty PW1Property =
            BindableProperty.Create(nameof(PW1), typeof(string), typeof(AnmeldungView), string.Empty, BindingMode.TwoWay);

        public string PW1
        {
            get { return (string)GetValue(PW1Property); }
            set { SetValue(PW1Property, value); }
        }

        /// <summary>
        /// BindableProperty <see cref="PW2" />
        /// </summary>
        public static readonly BindableProperty PW2Property =
            BindableProperty.Create(nameof(PW2), typeof(string), typeof(AnmeldungView), string.Empty, BindingMode.TwoWay);

        public string PW2
        {
            get { return (string)GetValue(PW2Property); }
            set { SetValue(PW2Property, value); }
        }

        /// <summary>
        /// BindableProperty <see cref="PWAlt" />
        /// </summary>
        public static readonly BindableProperty PWAltProperty =
            BindableProperty.Create(nameof(PWAlt), typeof(string), typeof(AnmeldungView), string.Empty, BindingMode.TwoWay);

        public string PWAlt
        {
            get { return (string)GetValue(PWAltProperty); }
            set { SetValue(PWAltProperty, value); }
        }

        /// <summary>
        /// BindableProperty <see cref="PasswortExistiert" />
        /// </summary>
        public static readonly BindableProperty PasswortExistiertProperty =
            BindableProperty.Create(nameof(PasswortExistiert), typeof(bool), typeof(AnmeldungView), false, BindingMode.TwoWay);

        /// <summary>
        /// When true, the password entries are not required, and the repetition check runs only if
        /// the first entry holds text.
        /// </summary>
        public bool PasswortExistiert
        {
            get { return (bool)GetValue(PasswortExistiertProperty); }
            set { SetValue(PasswortExistiertProperty, value); }
        }

        private AppShell MainInstance;
        private Datenbank DB;
        /// <summary>
        /// Expected CreateMD5 result of the old password, compared in EntryPasswortAlt_TextChanged;
        /// it starts empty.
        /// </summary>
        public string AktuellesPW = "";
        /// <summary>
        /// Passed with the login name to DB.KontrolleBenutzername in Kontrolle.
        /// </summary>
        public string PersonID = "";
        private bool UserInteraktion;

        public AnmeldungView()
        {
            MainInstance = AppShell.Instance;
            DB = MainInstance.DB;
            InitializeComponent();
            // UserInteraktion stays false during InitializeComponent, so text changes raised while
            // the XAML is built leave Änderbar untouched; from here on, typing updates it.
            UserInteraktion = true;
         }

        private void EntryPasswortAlt_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (UserInteraktion)
                Änderbar = MainInstance.CreateMD5(EntryPasswortAlt.Text) == AktuellesPW;
        }

        public bool Kontrolle()
        {   // Kontrolle Pflichtfelder
            List<View> PflichtfeldListe = new();
            PflichtfeldListe.Add(EntryAnmeldung);
            // Example: with PasswortExistiert false and Alt true, four entries are required; with
            // PasswortExistiert true, only the login name is.
            if (!PasswortExistiert)
            {
                PflichtfeldListe.Add(EntryPasswort1);
                PflichtfeldListe.Add(EntryPasswort2);
                if (Alt)
                {
                    PflichtfeldListe.Add(EntryPasswortAlt);
                }
            }
            // If KontrollePflichtfelder rejects the list, the password and name checks are skipped
            // and the result is false.
            if (MainInstance.KontrollePflichtfelder(PflichtfeldListe))
            {
                // Errors are collected here so both can be shown in one message instead of
                // stopping at the first.
                string Fehlermeldung = "";
                // Kontrolle Passwort
                if ((!PasswortExistiert) || (EntryPasswort1.Text.Length > 0))
                {
                    if (EntryPasswort1.Text != EntryPasswort2.Text)
                    {
                        Fehlermeldung += "Passwort wurde nicht richtig wiederholt." + Environment.NewLine;
                    }
                }
                // Kontrolle Anmeldename
                if (!DB.KontrolleBenutzername(EntryAnmeldung.Text, PersonID))
                {
                    Fehlermeldung += "Dieser Anmeldename existiert schon." + Environment.NewLine;
                }
                if (Fehlermeldung.Length > 0)
                {
                    MainInstance.AnzeigeNachrichtLang(Fehlermeldung, false);
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
