/*
 * Default values for the colour grading settings. The channel mixer default is the identity mix,
 * with each output channel taking only its own input channel. The full defaults combine the
 * default of every sub-setting: tonemapping, basic, channel mixer, colour wheels and curves. Each
 * getter builds a new struct on every read, so changing a returned value never alters the next
 * default.
 */
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public partial class ColorGradingModel : PostProcessingModel
    {
        [Serializable]
        public partial struct ChannelMixerSettings
        {
            public static ChannelMixerSettings defaultSettings
            {
                get
                {
                    // The red, green and blue rows form an identity matrix, and editing starts on
                    // channel 0.
                    return new ChannelMixerSettings
                    {
                        red = new Vector3(1f, 0f, 0f),
                        green = new Vector3(0f, 1f, 0f),
                        blue = new Vector3(0f, 0f, 1f),
                        currentEditingChannel = 0
                    };
                }
            }
        }

        [Serializable]
        public partial struct Settings
        {
            public static Settings defaultSettings
            {
                get
                {
                    // Each sub-setting's default comes from its own defaultSettings property.
                    return new Settings
                    {
                        tonemapping = TonemappingSettings.defaultSettings,
                        basic = BasicSettings.defaultSettings,
                        channelMixer = ChannelMixerSettings.defaultSettings,
                        colorWheels = ColorWheelsSettings.defaultSettings,
                        curves = CurvesSettings.defaultSettings
                    };
                }
            }
        }
    }
}
