/*
 * Holds one process-wide Autofac container for the app's services, providers and view models. The
 * order of calls matters: Initialize creates a fresh builder and adds the default registrations,
 * callers may add more through the public Register methods, and Build turns them into the
 * container that Resolve reads. Until Build runs, Resolve returns the type's default instead of
 * failing, so reference types come back null.
 */
using Autofac;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.Services.Providers;
using RalriBex.Vr.ViewModels;
using System;

namespace RalriBex.Vr
{
    public sealed class Locator
    {
        private Locator()
        {
        }

        #region Singleton, Thread-Safe (original version)

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner one stops two threads that both saw null from each creating a Locator; the
        /// field is volatile so other threads see the write.
        /// </summary>
        public static Locator Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new Locator();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion Singleton, Thread-Safe (original version)

        #region Initialize IoC Container

        /// <summary>
        /// Calling this again starts a new builder, so registrations not yet built are discarded.
        /// </summary>
        public void Initialize()
        {
            this.builder = new ContainerBuilder();
            this.RegisterDependencies();
        }

        private void RegisterDependencies()
        {
            // Services
            this.RegisterSingleton<ILoggerService, DebugLoggerService>();
            this.RegisterSingleton<IResourcesService, ResourcesService>();
            this.RegisterSingleton<IShareService, ShareService>();

            // Providers
            this.RegisterSingleton<IResourcesProvider, ResourcesProvider>();
            this.RegisterSingleton<IYoutubeUrlResolver, YoutubeProvider>();

            // ViewModels
            this.RegisterSingleton<ResourcesViewModel>();
            // Pins Autofac to the five-parameter constructor, so the parameterless one is not
            // chosen; resolving needs all five types registered before Build.
            this.Register<AddResourceViewModel>(typeof(IResourcesService), typeof(INavigationService), typeof(ILoggerService), typeof(IDialogService), typeof(IQrScannerService));
            this.Register<HelpViewModel>();
        }

        public void Register<TImplementation>()
            where TImplementation : class
        {
            this.builder.RegisterType<TImplementation>();
        }

        public void Register<TImplementation>(params Type[] constructorTypes)
            where TImplementation : class
        {
            this.builder.RegisterType<TImplementation>().UsingConstructor(constructorTypes);
        }

        public void Register<TInterface, TImplementation>()
            where TImplementation : class, TInterface
        {
            this.builder.RegisterType<TImplementation>().As<TInterface>();
        }

        public void RegisterSingleton<TImplementation>()
            where TImplementation : class
        {
            this.builder.RegisterType<TImplementation>().SingleInstance();
        }

        public void RegisterSingleton<TInterface, TImplementation>()
            where TImplementation : class, TInterface
        {
            this.builder.RegisterType<TImplementation>().As<TInterface>().SingleInstance();
        }

        public void Register<T>(T instance)
            where T : class
        {
            this.builder.RegisterInstance<T>(instance);
        }

        public void Build()
        {
            this.container = this.builder.Build();
        }

        #endregion Initialize IoC Container

        public T Resolve<T>()
        {
            if (this.container == null)
            {
                return default(T);
            }

            return this.container.Resolve<T>();
        }

        private static object syncRoot = new object();
        private static volatile Locator instance;

        private IContainer container;
        private ContainerBuilder builder;
    }
}
