using UnityEngine;
using UnityStandardAssets.Utility;

//just tracks the current section the object is near to.
public class TrackTracker {

    Transform target;
    SurveyTrack surveyTrack;
    int hintIndex;

    /// <summary>
    /// Surveys the track on construction and seeds hintIndex with the nearest section, so later
    /// lookups start close by.
    /// </summary>
    public TrackTracker(Transform _targ, SurveyTrack st) {
        this.target = _targ;
        surveyTrack = st;
        st.Survey();
        st.SectionClosestTo(_targ.position, ref hintIndex);
    }

    public TrackSection GetTrackSection() {
        //look up the next
        TrackSection ts = surveyTrack.SectionClosestTo(target.position, ref hintIndex);
        return ts;
    }
}
