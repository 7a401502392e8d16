// Stand-in for the Scratch Card asset (ScratchCardAsset): the manager keeps how much of the cover
// has been scratched off; Progress reads it, Card.FillInstantly scratches it all off and
// ResetScratchCard puts the cover back. Nothing is drawn.
using UnityEngine;

namespace ScratchCardAsset
{
    public class ScratchCardManager : MonoBehaviour
    {
        /// <summary>
        /// The part of the cover scratched off, 0 to 1. The touch screen is not here: the host's
        /// `scratch` command or a test scratches by setting it.
        /// </summary>
        public float scratched;

        public ScratchCard Card => new ScratchCard(this);
        public EraseProgress Progress => new EraseProgress(this);

        public void ResetScratchCard() => scratched = 0;
    }

    public class ScratchCard
    {
        readonly ScratchCardManager manager;
        internal ScratchCard(ScratchCardManager manager) { this.manager = manager; }
        public void FillInstantly() => manager.scratched = 1;
    }

    public class EraseProgress
    {
        readonly ScratchCardManager manager;
        internal EraseProgress(ScratchCardManager manager) { this.manager = manager; }
        public float GetProgress() => manager.scratched;
    }
}
