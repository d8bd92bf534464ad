/*
 * Header and contents of a configuration file. Author and description start empty, company starts
 * at a fixed name, the date starts at the local time of creation, and the configuration list stays
 * null until set.
 */
using System.Collections.Generic;
using System;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Entities.ValveConfiguration
{
public class NovoConConfigurationFile : INovoConConfigurationFile
{
    public string Author { get; set; } = "";
    public string Description { get; set; } = "";

    public string Company { get; set; } = "Dorrevia A/S";

    public DateTime Date { get; set; } = DateTime.Now;

    public IList<INovoConConfiguration> Configurations { get; set; }
}
}
