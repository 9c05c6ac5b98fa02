// Stand-ins for outside code live in this project; see README.md, "Stand-ins".
