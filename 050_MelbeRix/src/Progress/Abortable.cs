/*
 * Base for objects that can be asked to stop: abort sets a flag and then raises abortRequested.
 * The flag stays true until resetAbortRequested is called, so work in progress can poll
 * getAbortRequested.
 */
using System;

namespace MelbeRix.Progress
{
  public abstract class Abortable
  {
    public event Action abortRequested;

    public virtual void abort()
    {
      this.fireAbortRequested();
    }

    public bool getAbortRequested() { return this.m_abortRequested; }

    public void resetAbortRequested() { this.m_abortRequested = false; }

    protected void setAbortRequested() { this.m_abortRequested = true; }

    protected void fireAbortRequested()
    {
      this.setAbortRequested();

      this.abortRequested?.Invoke();
    }

    private bool m_abortRequested = false;
  }
}
