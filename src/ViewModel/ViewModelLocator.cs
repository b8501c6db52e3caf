/*
 * Points the common ServiceLocator at MvvmLight's SimpleIoc and registers MainViewModel in the
 * constructor, which must run before MainVM is read. MainVM then resolves the container's cached
 * instance.
 */
using System.Windows;
using ActiveDirectoryPhotoEditor.Model;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace ActiveDirectoryPhotoEditor.ViewModel
{
    public class ViewModelLocator
    {
        public MainViewModel MainVM => ServiceLocator.Current.GetInstance<MainViewModel>();

        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        public static void Cleanup()
        {
        }
    }
}
