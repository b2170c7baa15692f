using System.Collections.Generic;
using System.ComponentModel;
using Legal.XDsigValidator;
using Xunit;

namespace Legal.Tests.JalsaLiaUI
{
    public class VMBaseTests
    {
        [Fact]
        public void SetterOfAViewModelRaisesPropertyChangedWithItsName()
        {
            var vm = new ValidateRequest();
            var seen = new List<string>();
            object sender = null;
            ((INotifyPropertyChanged)vm).PropertyChanged += (s, e) => { sender = s; seen.Add(e.PropertyName); };

            vm.FontSize = 10.5;

            Assert.Equal(new[] { "FontSize" }, seen);
            Assert.Same(vm, sender);
            Assert.Equal(10.5, vm.FontSize);
        }
    }
}
