using System;
using System.Windows.Forms;

namespace AppManager
{
    public class CustomNumericUpDown : NumericUpDown
    {
        private bool isProcessing = false;

        // Events pour les clics sur les boutons
        public event EventHandler UpButtonClicked;
        public event EventHandler DownButtonClicked;

        // Override pour detecter les clics sur la fleche du haut
        public override void UpButton()
        {
            // The flag drops a nested call made while the base step or a handler is still running,
            // so one click raises one event.
            if (isProcessing) return; // Evite les appels multiples

            isProcessing = true;
            base.UpButton();

            // Appelle l'evenement
            UpButtonClicked?.Invoke(this, EventArgs.Empty);
            isProcessing = false;
        }

        // Override pour detecter les clics sur la fleche du bas
        public override void DownButton()
        {
            if (isProcessing) return; // Evite les appels multiples

            isProcessing = true;
            base.DownButton();

            // Appelle l'evenement
            DownButtonClicked?.Invoke(this, EventArgs.Empty);
            isProcessing = false;
        }
    }
}
