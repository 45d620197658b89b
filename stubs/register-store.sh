#!/bin/sh
# Stand-in for an installed Windows Live Mail: registers the sample store beside this script as its
# "Store Root" (HKCU\Software\Microsoft\Windows Live Mail) in Mono's registry under $HOME/.mono.
key="$HOME/.mono/registry/CurrentUser/software/microsoft/windows live mail"
mkdir -p "$key"
echo "<values><value name=\"Store Root\" type=\"string\">$(cd "$(dirname "$0")" && pwd)/Windows Live Mail</value></values>" > "$key/values.xml"
