#!/bin/sh
# reinportUpdate.cmd: the re-import step that GetMachineInfo starts when no CodeMeter box is found.
# Its plainest form: there is no licence update to re-import here.
exit 0
