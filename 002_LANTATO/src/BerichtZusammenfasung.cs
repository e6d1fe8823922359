/*
 * Holds the text values of one report summary, such as counts and an icon, and pads the four count
 * strings in Kontrolle.
 */
namespace LANTATO
{
    using Microsoft.Maui.Controls;

    public class BerichtZusammenfasung
    {
        public string Titel { get; set; }
        public string Zusammensetzung { get; set; }
        public string Produziert { get; set; }
        public string Abgegeben { get; set; }
        public string Vernichtet { get; set; }
        public string Bestand { get; set; }
        public string THC_Text { get; set; }        
        public string CBD_Text {  get; set; }
        public ImageSource Icon { get; set; }

        /// <summary>
        /// Pads each two-character count to three characters with a leading zero, so "42" becomes
        /// "042"; other lengths stay as they are, and all four must be non-null.
        /// </summary>
        public void Kontrolle()
        {
            if (this.Produziert.Length == 2)
                this.Produziert = this.Produziert.Insert(0, "0");
            if (this.Abgegeben.Length == 2)
                this.Abgegeben = this.Abgegeben.Insert(0, "0");
            if (this.Vernichtet.Length == 2)
                this.Vernichtet = this.Vernichtet.Insert(0, "0");
            if (this.Bestand.Length == 2)
                this.Bestand = this.Bestand.Insert(0, "0");
        }
    }
}
