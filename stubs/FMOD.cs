// Stand-in for FMOD Studio (FMOD_StudioSystem; namespaces FMOD and FMOD.Studio): no sound is played.
// Events and parameters keep the values set on them.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_PARAM }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public class ParameterInstance
    {
        public float value { get; private set; }
        public RESULT setValue(float v) { value = v; return RESULT.OK; }
    }

    public class EventInstance
    {
        readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();
        public string path { get; private set; }
        public bool playing { get; private set; }
        public float volume { get; private set; } = 1f;
        public EventInstance(string path) { this.path = path; }
        public RESULT start() { playing = true; return RESULT.OK; }
        public RESULT stop(STOP_MODE mode) { playing = false; return RESULT.OK; }
        public RESULT release() { return RESULT.OK; }
        public RESULT setVolume(float v) { volume = v; return RESULT.OK; }
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            // This stub makes up any parameter name and returns OK, while FMOD Studio returns an
            // error for a parameter the event does not have.
            if (!parameters.TryGetValue(name, out instance)) parameters[name] = instance = new ParameterInstance();
            return RESULT.OK;
        }
    }
}

public class FMOD_StudioSystem
{
    public static FMOD_StudioSystem instance { get; } = new FMOD_StudioSystem();
    public FMOD.Studio.EventInstance GetEvent(string path) { return new FMOD.Studio.EventInstance(path); }
}
