/*
 * Turns an invalid attribute configuration into an exception and returns quietly when the
 * configuration is valid. For the three known ArchiCAD types the message names the screen where
 * the user picks a configuration.
 */
using System;
using Frontend.Infrastructure;
using Integration.Concepts;

namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
    public class ConfigurationValidator
    {
        public static void ThrowIfConfigNotValid(IAttributeConfigurationExtended config)
        {
            if (!config.IsValid) {
                string instructionsType;
                // Maps each known type string to the name of its configuration screen. That text
                // is used only in the message thrown below.
                switch (config.Type) {
                    case "ac-object":
                        instructionsType = "Item <-> Object Configuration";
                        break;
                    case "ac-zone":
                        instructionsType = "Room <-> Zone Configuration";
                        break;
                    case "ac-occurrence":
                        instructionsType = "Item Occurrence <-> Object Configuration";
                        break;
                    default:
                        // An unknown type gets an ApplicationException, not a GaltenixException,
                        // because there is no configuration screen to point the user to.
                        throw new ApplicationException(String.Format("Configuration \"{0}\" of unknown type is not valid. See the a description below:\n\n{1}", config.Name, config.ValidateErrorMsgs));
                }
                // The message carries the configuration's name and its validation error text, so
                // the user sees both what to change and where to change it.
                throw new GaltenixException(
                    String.Format(
                        "Please choose a valid configuration from \"{0}\".\nThe configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}",
                        instructionsType, config.Name, config.ValidateErrorMsgs));
            }
        }
    }
}
