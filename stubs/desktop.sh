#!/usr/bin/env bash
# Stand-in for the Windows desktop: runs the given command on a fresh Xvfb display with the openbox
# window manager up first, so that forms get activated, and ends with the command's exit code.
exec xvfb-run -a bash -c 'openbox >/dev/null 2>&1 & until wmctrl -m >/dev/null 2>&1; do sleep 0.1; done; "$@"' desktop "$@"
