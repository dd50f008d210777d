/*
 * Collects every ResourceDictionary exported through MEF, each wrapped lazily with its export
 * metadata, when this object is composed.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace WpfpCloud.ViewModels
{
    public class ImportModule
    {
        [System.ComponentModel.Composition.ImportMany(typeof(ResourceDictionary))]
        public IEnumerable<Lazy<ResourceDictionary, IDictionary<string, object>>> ResourceDictionaryList { get; set; }
    }
}
