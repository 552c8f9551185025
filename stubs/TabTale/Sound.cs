// Stand-in for the publisher SDK's sound service (TabTale.SoundManager, TabTale.SoundLayer):
// no audio is played; each layer's state is kept and every call is logged.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public enum SoundLayer
    {
        Main,
        Music
    }

    public class SoundManager
    {
        public class LayerState
        {
            public List<string> sounds = new List<string>();
            public bool loop;
            public bool playing;
            public bool paused;
            public bool muted;
        }

        private readonly Dictionary<SoundLayer, LayerState> _layers = new Dictionary<SoundLayer, LayerState>();

        public LayerState GetLayer(SoundLayer layer)
        {
            LayerState state;
            if (!_layers.TryGetValue(layer, out state))
            {
                state = new LayerState();
                _layers[layer] = state;
            }
            return state;
        }

        public void PlaySound(List<string> soundIds, SoundLayer layer = SoundLayer.Main, bool loop = false)
        {
            var state = GetLayer(layer);
            state.sounds = new List<string>(soundIds ?? new List<string>());
            state.loop = loop;
            state.playing = true;
            state.paused = false;
            Debug.Log("SoundManager.PlaySound [" + string.Join(",", state.sounds) + "] layer=" + layer + " loop=" + loop);
        }

        public void StopSoundLayer(SoundLayer layer)
        {
            var state = GetLayer(layer);
            state.playing = false;
            state.paused = false;
            Debug.Log("SoundManager.StopSoundLayer " + layer);
        }

        public void PauseSoundLayer(SoundLayer layer)
        {
            GetLayer(layer).paused = true;
            Debug.Log("SoundManager.PauseSoundLayer " + layer);
        }

        public void UnPauseSoundLayer(SoundLayer layer)
        {
            GetLayer(layer).paused = false;
            Debug.Log("SoundManager.UnPauseSoundLayer " + layer);
        }

        public void MuteAllLayers()
        {
            foreach (SoundLayer layer in System.Enum.GetValues(typeof(SoundLayer)))
                GetLayer(layer).muted = true;
            Debug.Log("SoundManager.MuteAllLayers");
        }

        public void UnMuteAllLayers(bool fade = false)
        {
            foreach (SoundLayer layer in System.Enum.GetValues(typeof(SoundLayer)))
                GetLayer(layer).muted = false;
            Debug.Log("SoundManager.UnMuteAllLayers");
        }

        public bool IsLayerMuted(SoundLayer layer)
        {
            return GetLayer(layer).muted;
        }
    }
}
