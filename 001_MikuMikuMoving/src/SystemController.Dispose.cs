namespace MikuMikuMoving
{
    partial class SystemController
    {
        /// <summary>
        /// Releases what the controller alone holds. RenderPanel, its models and the wave and
        /// marker panels sit in the form's control tree, so the form disposes them after this.
        /// </summary>
        public void Dispose()
        {
            if (SoundTimer != null) SoundTimer.Dispose();
            if (autoSaveTimer != null) autoSaveTimer.Dispose();
            autoSaveTimer = null;
            if (pluginManager != null) pluginManager.Dispose();
            if (Timeline != null) Timeline.Dispose();
            if (kinect != null) kinect.Dispose();
            if (Neuron.NeuronReceiver.TCPOpened) Neuron.NeuronReceiver.CloseTCP();
            if (FullScreenForm != null) FullScreenForm.Dispose();
            if (dragImageList != null) dragImageList.Dispose();
        }
    }
}
