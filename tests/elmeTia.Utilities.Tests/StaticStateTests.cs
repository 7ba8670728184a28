/*
 * Groups tests that touch process-wide state: the current directory, NLog's global configuration
 * and a static AutoMapper instance. All three classes share the "static state" collection, so
 * xUnit runs them one after another instead of in parallel. Each test puts back what it changed.
 * ConfigTests returns to the old working directory, the NLog test clears LogManager.Configuration,
 * and the mapper test restores the previous MapperObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AutoMapper;
using elmeTia.PurchasesOrders.Application.Shared;
using elmeTia.PurchasesOrders.View.Initialize.Map;
using elmeTia.PurchasesOrders.View.ParametersInstance.Create.ViewModel;
using elmeTia.Utilities.Configuration;
using elmeTia.Utilities.ExceptionHandler;
using NLog;
using NLog.Config;
using NLog.Targets;
using PurchasesOrders.Initializer.Map;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    // Cl_Config works in the current directory: each test runs in its own temp directory.
    [Collection("static state")]
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor changes directory, so this holds the
        /// directory to return to.
        /// </summary>
        readonly string vrcOldDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// xUnit makes a new instance per test, so the Guid-named folder gives every test an empty
        /// directory.
        /// </summary>
        readonly string vrcDirectory = Path.Combine(Path.GetTempPath(), "cfg" + Guid.NewGuid().ToString("N"));

        public ConfigTests()
        {
            Directory.CreateDirectory(vrcDirectory);
            Directory.SetCurrentDirectory(vrcDirectory);
        }

        /// <summary>
        /// Restores the working directory first so later tests do not run inside a deleted folder.
        /// </summary>
        public void Dispose()
        {
            Directory.SetCurrentDirectory(vrcOldDirectory);
            // ConfigPath is built with '\', so outside Windows the file lands next to the directory.
            File.Delete(vrcDirectory + @"\config.cfg");
            Directory.Delete(vrcDirectory, true);
        }

        [Fact]
        public void Saved_config_is_read_by_new_instance()
        {
            // The Polish letters check that non-ASCII text survives saving. The parameterless
            // constructor then reads the file that SaveConfig wrote.
            new Cl_Config("Server=.;Database=Nexo_Łódź", "1.2.3", 7).SaveConfig();

            var loaded = new Cl_Config();

            Assert.Equal(("Server=.;Database=Nexo_Łódź", "1.2.3", 7), (loaded.ConnectionString, loaded.ProgramVersion, loaded.ProgramId));
        }

        [Fact]
        public void Unreadable_config_is_deleted_and_ignored()
        {
            // A throwaway instance is built only to learn where the config file lives.
            var path = new Cl_Config("x", "1").ConfigPath;
            File.WriteAllText(path, "0123456789abcdef"); // whole cipher blocks, wrong padding

            var loaded = new Cl_Config();

            // Loading a file that cannot be read is expected to leave the values unset and remove
            // the file.
            Assert.Null(loaded.ConnectionString);
            Assert.False(File.Exists(path));
        }
    }

    [Collection("static state")]
    public class ExceptionHandlerTests
    {
        class RecordingHandler : I_HandleException
        {
            /// <summary>
            /// Records each exception passed down the chain, so the test can check that it is
            /// forwarded in order.
            /// </summary>
            public readonly List<Exception> Handled = new List<Exception>();
            public void HandleException(Exception vrpException) => Handled.Add(vrpException);
        }

        [Fact]
        public void Log_to_file_appends_exception_with_inner_exceptions()
        {
            var path = Path.GetTempFileName();
            try
            {
                var handler = new Cl_SimpleLogToFileHandler(path);
                handler.HandleException(new InvalidOperationException("Błąd zewnętrzny", new Exception("Błąd wewnętrzny")));
                handler.HandleException(new Exception("Drugi błąd"));

                // Code page 1250 is used to read the file so that the Polish text in the messages
                // matches.
                var text = File.ReadAllText(path, Encoding.GetEncoding(1250));
                // Splitting yields one more piece than there are separators, so subtracting 1
                // counts entries. Two calls should give two entries, and the inner exception adds
                // no separator.
                Assert.Equal(2, text.Split(new[] { "#########################" }, StringSplitOptions.None).Length - 1);
                Assert.Contains("Błąd zewnętrzny:", text);
                Assert.Contains("Błąd wewnętrzny:", text);
                Assert.Contains("Drugi błąd:", text);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void NLog_handler_logs_warning_or_error_and_calls_child()
        {
            // With this layout, the expected "Warn||ostrzeżenie" means the handler logs an empty
            // message and passes the exception itself.
            var target = new MemoryTarget { Layout = "${level}|${message}|${exception}" };
            // Replaces the global NLog configuration with the memory target at Trace level, so
            // every level is captured.
            SimpleConfigurator.ConfigureForTargetLogging(target, LogLevel.Trace);
            try
            {
                var child = new RecordingHandler();
                var handler = new Cl_NLogExceptionHandler(child);
                var warning = new InvalidOperationException("ostrzeżenie");
                var error = new FormatException("błąd");

                handler.HandleException(warning);
                handler.HandleException(error);

                // InvalidOperationException is expected at Warn level and FormatException at Error
                // level, with both also handed to the child.
                Assert.Equal(new[] { "Warn||ostrzeżenie", "Error||błąd" }, target.Logs);
                Assert.Equal(new Exception[] { warning, error }, child.Handled);
            }
            finally
            {
                // Clearing the configuration stops later tests from logging into this memory
                // target.
                LogManager.Configuration = null;
            }
        }
    }

    [Collection("static state")]
    public class ViewMapperProfileTests
    {
        [Fact]
        public void Profile_is_valid_and_maps_both_directions()
        {
            // MapperObject is static, so it is saved here and restored in finally.
            var previous = CustomMapper.MapperObject;
            try
            {
                CustomMapper.MapperObject = new MapperConfiguration(c => c.AddProfile<ViewMapperProfile>()).CreateMapper();

                // Throws if any destination member in the profile's maps has no source. The two
                // Map calls then confirm that both directions are configured.
                CustomMapper.MapperObject.ConfigurationProvider.AssertConfigurationIsValid();
                Assert.IsType<SelectedProducerDto>(CustomMapper.MapperObject.Map<SelectedProducerDto>(new SelectedProducer()));
                Assert.IsType<SelectedProducer>(CustomMapper.MapperObject.Map<SelectedProducer>(new SelectedProducerDto()));
            }
            finally
            {
                CustomMapper.MapperObject = previous;
            }
        }
    }
}
