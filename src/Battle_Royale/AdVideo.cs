/*
 * Serializable ad video entry holding a clip, a url and a skip time; the fields are set in
 * serialized data and only read through the properties.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

namespace Battle_Royale
{
    [Serializable]
    public class AdVideo
    {
        [SerializeField]
        private VideoClip clip;

        [SerializeField]
        private string url;

        /// <summary>
        /// Defaults to 5 when the serialized data does not set it.
        /// </summary>
        [SerializeField]
        private float skipTime = 5f;

        public VideoClip Clip
        {
            get { return clip; }
        }

        public string Url
        {
            get { return url; }          
        }

        public float SkipTime
        {
            get { return skipTime; }
        }
    }
}
