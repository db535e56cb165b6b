/*
 * Keeps a sliding window of the most recent touch deltas, at most maxSize of them, and reports
 * their mean.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared.ListExtensions;

namespace EpisodeSelectMenu
{
    public class DeltaTouchContainer
    {
        private List<float> _deltas;
        private int _maxSize;
        
        public DeltaTouchContainer(int maxSize)
        {
            _deltas = new List<float>();
            _maxSize = maxSize;
        }
        
        public void addDelta(float delta)
        {
            _deltas.Add(delta);
            
            // Once the list grows past the cap, the oldest entry is dropped. With maxSize 5, the
            // sixth add removes the first delta, so the average reflects only recent movement.
            if(_deltas.Count > _maxSize) {
                _deltas.RemoveAt(0);
            }
        }
        
        public float getAverageDelta()
        {
            return _deltas.Average();
        }
        
        public void clearDeltas()
        {
            _deltas.Clear();
        }
    }
}
