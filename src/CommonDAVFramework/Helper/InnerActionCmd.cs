/*
 * Combines several ICommands into one: it can execute when any inner command can, Execute runs
 * each inner command that can run, and inner CanExecuteChanged events are re-raised as this
 * command's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CommonDAVFramework.Helper
{
    public class InnerActionCmd : ICommand
    {
        List<ICommand> list = new List<ICommand>(); //保存当前控件内需要执行的命令

        //当前控件是否可用
        public bool CanExecute(object parameter)
        {
            //控件内部【任一】命令可用，则这个外部命令可用
            return list.Any(x => x.CanExecute(parameter));
        }

        /// <summary>
        /// 添加到当前控件的可用性绑定
        /// 内部命令的可用性改变时，通知外部
        /// </summary>
        public void AddCmd(ICommand i)
        {
            // Adding the same command twice subscribes twice and runs it twice per Execute.
            i.CanExecuteChanged += i_CanExecuteChanged;
            list.Add(i);
        }
        /// <summary>
        /// 从当前控件内移除当前命令
        /// </summary>
        public void RemoveCmd(ICommand i)
        {
            if (list.Contains(i))
            {
                list.Remove(i);
                i.CanExecuteChanged -= i_CanExecuteChanged;
            }
        }

        /// <summary>
        /// 内部命令的可用性改变时，执行这个
        /// 通知外部修改可用性
        /// </summary>
        private void i_CanExecuteChanged(object sender, EventArgs e)
        {
            // Passes on the inner command's sender, not this object.
            if (CanExecuteChanged != null)
                CanExecuteChanged(sender, e);
        }
        
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Each command is rechecked here, so one that can't run is skipped; with an empty list
            // nothing runs.
            foreach (var item in list.Where(x => x.CanExecute(parameter)))
            {
                item.Execute(parameter);

            }
        }
    }
}
