// Replacement for the missing parts of the Post-processing Stack's ColorGradingModel and PostProcessingModel: the settings' fields and their neutral defaults, no effect.
namespace UnityEngine.PostProcessing
{
    public abstract class PostProcessingModel
    {
    }

    public partial class ColorGradingModel
    {
        public partial struct ChannelMixerSettings
        {
            public Vector3 red, green, blue;
            public int currentEditingChannel;
        }

        public partial struct Settings
        {
            public TonemappingSettings tonemapping;
            public BasicSettings basic;
            public ChannelMixerSettings channelMixer;
            public ColorWheelsSettings colorWheels;
            public CurvesSettings curves;
        }

        public struct TonemappingSettings
        {
            public float neutralWhiteLevel;
            public static TonemappingSettings defaultSettings { get { return new TonemappingSettings { neutralWhiteLevel = 1f }; } }
        }

        public struct BasicSettings
        {
            public float postExposure, temperature, tint, hueShift, saturation, contrast;
            public static BasicSettings defaultSettings { get { return new BasicSettings { saturation = 1f, contrast = 1f }; } }
        }

        public struct ColorWheelsSettings
        {
            public Color lift, gamma, gain;
            public static ColorWheelsSettings defaultSettings { get { return new ColorWheelsSettings { lift = Color.clear, gamma = Color.clear, gain = Color.clear }; } }
        }

        public struct CurvesSettings
        {
            /// <summary>
            /// A single float in this stub, where the Post-processing Stack keeps each curve as a
            /// ColorGradingCurve wrapping an AnimationCurve.
            /// </summary>
            public float masterCurve;
            public static CurvesSettings defaultSettings { get { return new CurvesSettings { masterCurve = 1f }; } }
        }
    }
}
